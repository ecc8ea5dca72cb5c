/*
 * Shows the save animation by enabling the animator. A coroutine waits until Finish, which
 * disables it again.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SaveGameAnim : TPBehavior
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
		// A Finish called before Play is undone here, so the wait lasts until the next Finish.
		_finished = false;

		// Set animator state
		_animator.enabled = true;

		// Wait
		while (!_finished)
			yield return null;
	}

	public void Finish()
	{
		_finished = true;

		// Set animator state
		_animator.enabled = false;
	}
}
