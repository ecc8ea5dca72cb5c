// Stand-in for Amplify Color (colour-grading camera effect): keeps the LUTs, mask and blend amount set; renders nothing.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
	public float BlendAmount;
	public Texture LutTexture;
	public Texture LutBlendTexture;
	public Texture MaskTexture;
}
