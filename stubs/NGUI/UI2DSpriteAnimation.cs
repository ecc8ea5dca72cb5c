// Replacement for NGUI: UI2DSpriteAnimation, cycles the frames of the UI2DSprite on its object while enabled.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
	public int framerate = 20;
	public Sprite[] frames;
	float mTime;

	void Update()
	{
		UI2DSprite sprite = GetComponent<UI2DSprite>();
		if (sprite == null || frames == null || frames.Length == 0 || framerate <= 0) return;
		mTime += Time.deltaTime;
		sprite.sprite2D = frames[(int)(mTime * framerate) % frames.Length];
	}
}
