/*
 * Drives a confirmation panel's Animator through Show and Hide triggers, plays a sound with each,
 * and fills its title and description labels with localized text chosen from a menu state. Awake
 * caches the Animator, so Show, Hide and _IsVisible must not be called before it has run.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ConfirmationPanelAnimatorEvents : TPBehavior
{
	[SerializeField] private UILabel _titleLbl = null;
	[SerializeField] private UILabel _descLbl = null;
	[SerializeField] protected UIPlaySound _playSoundAppear = null;
	[SerializeField] protected UIPlaySound _playSoundSwipe = null;

	private Animator _animator = null;
	
	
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


	public void Show()
	{
		// The opposite trigger is cleared first so that a pending Hide set in the same frame
		// cannot fire after this Show.
		_animator.ResetTrigger("Hide");
		_animator.SetTrigger("Show");

		_playSoundAppear.Play();
	}

	
	public void Hide()
	{
		_animator.ResetTrigger("Show");
		_animator.SetTrigger("Hide");
			
		_playSoundSwipe.Play();
	}

	
	public void SetContent(MenuLogic.E_MenuState state)
	{
		if (state == MenuLogic.E_MenuState.ConfirmNewGame)
		{
			SetContent("NewGame_caps", "WarningDeleteProfile");
		}
		else if (state == MenuLogic.E_MenuState.ConfirmLoadCheckpoint)
		{
			SetContent("LoadCheckpoint_caps", "WarningDeleteSaves");
		}
		else
		{
			SetContent("ERROR 404", "TEXT NOT FOUND");
		}
	}

	public void SetContent(string title, string desc)
	{
		_titleLbl.text = Localization.Get(title);
		_descLbl.text = Localization.Get(desc);
	}

	public bool _IsVisible
	{
		get
		{
			// Reads only layer 0, and during a transition the current state is still the one being
			// left.
			return (_animator.GetCurrentAnimatorStateInfo(0).IsName("Show"));
		}
	}
}
