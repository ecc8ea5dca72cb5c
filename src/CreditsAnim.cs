/*
 * Plays the credits animation through the Play trigger. A coroutine yields each frame until Finish
 * sets the flag, and Finish also tells the credits logic singleton to finish.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CreditsAnim : TPBehavior
{
	#region Attributes

	private bool _finished;
	private Animator _animator;

	#endregion

	#region Unity

	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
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
		// Resets the flag first so an earlier Finish does not end this run at once.
		_finished = false;
		_animator.SetTrigger("Play");

		// Wait
		while (!_finished)
			yield return null;
	}

	public void Finish()
	{
		_finished = true;
		TPSingleton<CreditsLogic>.Get().Finish();
	}
}
