/*
 * An empty component whose constructor takes no arguments and does nothing.
 */
using UnityEngine;

public class RendererLayer : MonoBehaviour 
{
	public RendererLayer()
	{
		
	}
}
