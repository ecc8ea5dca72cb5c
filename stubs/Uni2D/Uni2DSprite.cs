// Stand-in for Uni2D (2D sprite renderer plug-in): a sprite component that keeps the values set and draws nothing.
using System;
using UnityEngine;

public class Uni2DSprite : MonoBehaviour
{
	[Serializable]
	public class Uni2DSpriteData
	{
		public Vector2 ScaledPivotCoords;
	}

	public Uni2DSpriteData SpriteData = new Uni2DSpriteData();
	public Color VertexColor = Color.white;
	public string SortingLayerName = "Default";
	public int SortingOrder;
}
