/*
 * Logs radio signal search progress. It first plays the base entry on the effects log and waits
 * for it to finish. When the step reaches the maximum, it flushes the log and shows the
 * signal-found result popup over the radio. It polls until the player closes that popup, then runs
 * and waits for Logic's game completion.
 */
using System.Collections;

/// <summary>
/// The radio's search for a signal, shown over the radio. Once found, the news is shown and the
/// game is complete.
/// </summary>
public class DLE_Radio : DynamicLogEntry
{
	protected readonly int _before;
	protected readonly int _after;
	protected readonly int _max;

	public DLE_Radio(Entity radio, int before, int after, int max) : base(radio)
	{
		_before = before;
		_after = after;
		_max = max;
	}

	/// <summary>
	/// The signal is found when _after reaches _max. With _max 100, an _after of 100 or more
	/// counts.
	/// </summary>
	public bool _IsSignalFound {
		get {
			return _after >= _max;
		}
	}

	public override string _Text {
		get {
			return string.Format("{0} {1}", Localization.Get(Constants.__LOC_RADIO_SIGNAL), Progress(_before, _after, _max));
		}
	}

	public override IEnumerator Play(float duration, int stackIndex)
	{
		EffectsLog effectsLog = TPSingleton<EffectsLog>.Get();
		// The base entry runs on the effects log's coroutine runner and is waited for, so the
		// popup only follows once it has finished.
		yield return effectsLog.StartCoroutine(base.Play(duration, stackIndex));
		if(!_IsSignalFound) {
			yield break;
		}

		ActionResultPopup popup = TPSingleton<Logic>.Get().ActionResultPopup;
		// ActionResultPopup appends the lines logged since the last flush, so flushing here keeps
		// earlier lines out of the signal-found popup.
		effectsLog.Flush();
		popup.PrepareForEntity(_Entity, Localization.Get(Constants.__LOC_RADIO_SIGNAL_FOUND_TITLE), Localization.Get(Constants.__LOC_RADIO_SIGNAL_FOUND_DESC));
		popup.Display();
		// Checks once per frame until the popup is closed; game completion starts only after that.
		while(popup.Visible) {
			yield return null;
		}
		yield return TPSingleton<Logic>.Get().StartCoroutine(TPSingleton<Logic>.Get().GameComplete());
	}
}
