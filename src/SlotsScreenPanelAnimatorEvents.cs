/*
 * Controls the profile slots panel. It picks an Animator controller by screen aspect ratio and
 * swaps the Show and Hide triggers with a swipe sound. On Show it refreshes every profile slot
 * button while the menu is in the Continue or NewGame state. ShowMainMenuNow returns to the main
 * menu only if MenuLogic is already in its Main state.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SlotsScreenPanelAnimatorEvents : TPBehavior
{
	[SerializeField] protected ProfileSlotBtn[] _profileSlotBtns = null;
	[SerializeField] protected UIPlaySound _playSoundSwipe = null;
	
	public RuntimeAnimatorController _defaultAnimator;
	public RuntimeAnimatorController _4_3AspectRatioAnimator;

	private Animator _animator = null;
	
	
	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
		
		// The aspect is rounded to two decimals in invariant culture, so 4:3 (1.3333) gives "1.33"
		// whatever the locale's decimal separator. 16:9 gives "1.78" and takes the default
		// controller. A null field keeps the controller already on the Animator.
		if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
		{
			if (_4_3AspectRatioAnimator != null)
			{
				_animator.runtimeAnimatorController = _4_3AspectRatioAnimator;
			}
		}
		else 
		{
			if (_defaultAnimator != null)
			{
				_animator.runtimeAnimatorController = _defaultAnimator;
			}
		}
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
		SetContent();
		_animator.ResetTrigger("Hide");
		_animator.SetTrigger("Show");
		_playSoundSwipe.Play();
	}

	
	public void Hide()
	{
		_animator.ResetTrigger("Show");
		_animator.SetTrigger("Hide");
		_playSoundSwipe.Play();
	}

	
	public void SetContent()
	{
		if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Continue
		    || TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.NewGame)
		{
			for (int i=0; i<_profileSlotBtns.Length; ++i)
			{
				_profileSlotBtns[i].SetContent();
			}
		}
	}
	
	public bool _IsVisible
	{
		get
		{
			return (_animator.GetCurrentAnimatorStateInfo(0).IsName("Show"));
		}
	}

	public void ShowMainMenuNow()
	{
		if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Main)
		{
			TPSingleton<MenuLogic>.Get().ShowMainMenu();
		}
	}
	
}
