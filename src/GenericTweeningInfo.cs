using System.Collections;
using UnityEngine;

/// <summary>
/// Floating text (with an optional icon) that drifts by an offset, fades out and destroys itself.
/// </summary>
public class GenericTweeningInfo : TPBehavior
{
    [SerializeField]
    protected UILabel _textLbl;
    [SerializeField]
    protected UISprite _iconSprt;

    /// <summary>
    /// A null or empty sprite name hides the icon.
    /// </summary>
    public void Init(string text, string iconSpriteName)
    {
        _textLbl.text = text;
        if (_iconSprt != null)
        {
            _iconSprt.gameObject.SetActive(!string.IsNullOrEmpty(iconSpriteName));
            _iconSprt.spriteName = iconSpriteName;
        }
    }

    /// <summary>
    /// Run as a coroutine, often on another object: it stops if this object is destroyed meanwhile.
    /// </summary>
    public IEnumerator TweenTo(Vector2 offset, float duration, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        Vector3 start = transform.localPosition;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            if (this == null)
                yield break;
            float k = t / duration;
            transform.localPosition = start + (Vector3)(offset * k);
            _textLbl.alpha = 1f - k;
            yield return null;
        }
        if (this != null)
            Destroy(gameObject);
    }
}
