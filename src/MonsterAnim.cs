/*
 * Plays the monster animation by setting the Test animator bool. A waiting coroutine ends on
 * Finish or after 3.5 seconds. If Play runs before Start, the request is deferred, and Update sets
 * the bool each frame until it reads back true. Two methods play fight sounds.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MonsterAnim : TPBehavior
{
	#region Constants

	private const float __SECURITY_MAX_DURATION = 3.5f;

	#endregion

	#region Attributes

	private bool _finished;
	private Animator _animator;

	/// <summary>
	/// False until Start has run. While it is false, Play defers the start instead of touching the
	/// animator.
	/// </summary>
	private bool _isInited;
	private bool _wantToStartAnim;
	private float _securityStartTime;

	#endregion

	#region Unity

	protected override void Awake()
	{
		base.Awake();
		_isInited = false;
		_animator = GetComponent<Animator>();
	}

	protected override void Start()
	{
		base.Start();
		_isInited = true;
	}

	protected override void Update()
	{
		base.Update();

		// Retries each frame while a deferred start is pending, and clears the request once the
		// bool reads back true.
		if (_wantToStartAnim && _isInited)
		{
			// Security
			if (!_animator.GetBool("Test"))
			{
				if (_extendedDebug.Logs)
					TPDebug.Log("Monster anim trying again to start.", this);
				_animator.SetBool("Test", true);

				if (_animator.GetBool("Test"))
				{
					if (_extendedDebug.Logs)
						TPDebug.Log("Monster anim finally started (backup play anim) ", this);
					_wantToStartAnim = false;
				}
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	#endregion

	public IEnumerator Play()
	{
		_finished = false;
		_securityStartTime = Time.time;

		if (_isInited)
			_animator.SetBool("Test", true);
		else
			_wantToStartAnim = true;

		if (_extendedDebug.Logs)
			TPDebug.Log("Is Monster inited when first trying to play anim => " + _isInited, this);

		// Wait
		while (!_finished && Time.time < _securityStartTime + __SECURITY_MAX_DURATION)
			yield return null;

		if (_extendedDebug.Logs && !_finished)
			TPDebug.LogWarning("Monster anim didn't work, I'm glad I have a security cancel here...", this);
	}

	public void PlayFightSfx()
	{
		TPSingleton<SoundManager>.Get().PlayFightSound();
	}

	public void PlayFightHitSfx()
	{
		TPSingleton<SoundManager>.Get().PlayFightHitSound();
	}

	public void Finish()
	{
		_finished = true;
	}
}
