using UnityEngine;
using System.Collections;

/// <summary>
/// An entry of the effects log's dynamic part: a line of text, shown over its entity (the middle
/// of the HUD when it has none) when the log is played.
/// </summary>
public abstract class DynamicLogEntry
{
	protected const string __INFO_PREFAB = Constants.__PREFABPATH_DYNAMIC_LOGS + "GenericTweeningInfo";
	protected const string __GAUGE_PREFAB = Constants.__PREFABPATH_DYNAMIC_LOGS + "CharStateTweeningGauge";
	protected const float __DISPLAY_OFFSET_Y = 60f;
	protected const float __STACK_OFFSET_Y = 40f;

	public readonly Entity _Entity;

	protected DynamicLogEntry(Entity entity)
	{
		_Entity = entity;
	}

	public abstract string _Text { get; }

	public virtual string _IconSpriteName {
		get {
			return null;
		}
	}

	/// <summary>
	/// Shows the entry over duration seconds (0: at once); stackIndex lifts it above the entries
	/// shown at the same time over the same entity. Run through the effects log.
	/// </summary>
	public virtual IEnumerator Play(float duration, int stackIndex)
	{
		GenericTweeningInfo info = Spawn(__INFO_PREFAB, stackIndex).GetComponent<GenericTweeningInfo>();
		info.Init(_Text, _IconSpriteName);
		if(duration > 0f) PlaySound();
		// Like the night without fire: a third of the time still, then it rises and fades.
		yield return TPSingleton<EffectsLog>.Get().StartCoroutine(info.TweenTo(new Vector2(0f, 150f), duration * 2f / 3f, duration / 3f));
	}

	protected virtual void PlaySound()
	{
		TPSingleton<SoundManager>.Get().PlayDLEFloatingTextSound();
	}

	protected GameObject Spawn(string prefabPath, int stackIndex)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabPath));
		go.transform.parent = TPSingleton<Logic>.Get().HudPanelTR;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = (_Entity != null ? _Entity.GetTop(true) : Vector2.zero) + new Vector2(0f, __DISPLAY_OFFSET_Y + __STACK_OFFSET_Y * stackIndex);
		return go;
	}

	protected static string Signed(float value)
	{
		return (value >= 0f ? "+" : string.Empty) + value;
	}

	/// <summary>
	/// The progress from before to after, in percent of max: e.g. "+25%".
	/// </summary>
	protected static string Progress(float before, float after, float max)
	{
		return Signed(Mathf.FloorToInt(max > 0f ? (after - before) / max * 100f : 0f)) + "%";
	}
}
