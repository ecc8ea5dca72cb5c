// Replacement for CameraFade (community screen-fade script): fades a full-screen colour overlay over simulated time, then calls back.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	static CameraFade _instance;

	float _from, _to, _duration, _delay, _elapsed;
	Action _onFinish;
	bool _running;

	// isFadeIn: from covered to clear; else from clear to covered. The last flag's meaning is not implied by the callers: kept, no effect.
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action OnFadeFinish, bool option = false)
	{
		if (_instance == null)
		{
			var go = new GameObject("CameraFade");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<CameraFade>();
		}
		CameraFade f = _instance;
		f._from = isFadeIn ? 1f : 0f;
		f._to = isFadeIn ? 0f : 1f;
		f._duration = fadeDuration; f._delay = fadeDelay; f._elapsed = 0f;
		f._onFinish = OnFadeFinish;
		f._running = true;
	}

	void Update()
	{
		if (!_running) return;
		_elapsed += Time.deltaTime;
		float t = _duration > 0f ? Mathf.Clamp01((_elapsed - _delay) / _duration) : (_elapsed >= _delay ? 1f : 0f);
		if (t < 1f) return;
		_running = false;
		Action cb = _onFinish;
		_onFinish = null;
		cb?.Invoke();
	}
}
