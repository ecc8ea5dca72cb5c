/*
 * Holds three font references; its Awake and OnLocalize handlers are empty.
 */
using UnityEngine;



public class IosRusianFontSwap : MonoBehaviour
{


	
	public UIFont referencedFont;
	
	public UIFont serrificFont;
	
	public UIFont russianRoboto;
	
	private void Awake()
	{
	}
	
	private void OnLocalize()
	{
	}
	
}
