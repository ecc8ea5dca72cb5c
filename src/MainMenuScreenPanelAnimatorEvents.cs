/*
 * Controls the main menu panel: its Animator triggers, the background blur that goes with them,
 * and whether the continue button is enabled. Show removes the background blur through MenuLogic
 * and Hide applies it. ShowNextMenuNow reads the MenuLogic state and opens the slots panel or the
 * options panel.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MainMenuScreenPanelAnimatorEvents : TPBehavior
{
	[SerializeField] private UIButton _continueBtn = null;
	private Animator _animator = null;
	
	
	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
	}
	
	
	protected override void Start()
	{
		base.Start();
		SetContent();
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
		
		SetContent();
		TPSingleton<MenuLogic>.Get().UnBlurBG();
		_animator.ResetTrigger("Hide");
		_animator.SetTrigger("Show");

	}
	
	public void Hide()
	{
		
		_animator.ResetTrigger("Show");
		_animator.SetTrigger("Hide");
		TPSingleton<MenuLogic>.Get().BlurBG();
	}

	public void SetContent()
	{

		// Continue is enabled when any of profile slots 0, 1 or 2 holds a profile, and the ||
		// stops at the first slot found.
		_continueBtn.isEnabled = TPSingleton<MenuSaveManager>.Get().ProfileExist(0) || TPSingleton<MenuSaveManager>.Get().ProfileExist(1) || TPSingleton<MenuSaveManager>.Get().ProfileExist(2);
	}

	public bool _IsVisible
	{
		get
		{
			// Here visibility means layer 0 is in the state named Normal, not Show as in the other
			// panels.
			return (_animator.GetCurrentAnimatorStateInfo(0).IsName("Normal"));
		}
	}

	public void ShowNextMenuNow()
	{
		if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.NewGame)
		{
			TPSingleton<MenuLogic>.Get().ShowSlotsMenu();
		}
		else if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Continue)
		{
			TPSingleton<MenuLogic>.Get().ShowSlotsMenu();
			// -1 means no profile is selected, and only with a selection does the saves panel open
			// as well.
			if (TPSingleton<MenuLogic>.Get().SelectedProfile != -1)
			{
				TPSingleton<MenuLogic>.Get().ShowSlotsMenuSavesPanel();
			}
		}

		else if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Options)
		{
			TPSingleton<MenuLogic>.Get().ShowOptionsMenuPanel();
		}	
	}
}
