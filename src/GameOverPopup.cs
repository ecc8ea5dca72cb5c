/*
 * Runs the end-of-game screen. When shown, it stops the music and locks camera scrolling, hides
 * the HUD, starts the blood effect and five alpha tweens, and fills in the title, the description
 * and either a buy button or a days-survived score from the game state. Awake rewinds the tweens
 * so they stay at their start values until they are played forward. Hiding the popup gives camera
 * scrolling back.
 */
using UnityEngine;

public class GameOverPopup : ScalingPopup 
{
	#region Vars inspector
	[SerializeField]
	protected GameObject _bloodFxGO = null;
	[SerializeField]
	protected GameObject _buyBtnGO = null;
	[SerializeField]
	protected GameObject _scoreContainerGO = null;
	[SerializeField]
	protected TweenAlpha _overlayTweener = null;
	[SerializeField]
	protected TweenAlpha _gameOverTweener = null;
	[SerializeField]
	protected TweenAlpha _bonesTweener = null;
	[SerializeField]
	protected TweenAlpha _firstPartContainerTweener = null;
	[SerializeField]
	protected TweenAlpha _secondPartContainerTweener = null;
	[SerializeField]
	protected UILabel _titleLbl = null;
	[SerializeField]
	protected UILabel _descLbl = null;
	[SerializeField]
	protected UILabel _scoreLbl = null;
	#endregion

	#region Unity methods
	protected override void Awake()
	{
		base.Awake();

		_overlayTweener.ResetToBeginning();
		_gameOverTweener.ResetToBeginning();
		_bonesTweener.ResetToBeginning();
		_firstPartContainerTweener.ResetToBeginning();
		_secondPartContainerTweener.ResetToBeginning();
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

	#region External methods
	public override void OnPopupDisplayed()
	{
		base.OnPopupDisplayed();

		TPSingleton<Logic>.Get(false).EnableAllHUD(false);

		_bloodFxGO.SetActive(true);
		
		_overlayTweener.PlayForward();
		_gameOverTweener.PlayForward();
		_bonesTweener.PlayForward();
		_firstPartContainerTweener.PlayForward();
		_secondPartContainerTweener.PlayForward();

		// The context selects one of three localization key pairs. A DemoManager instance takes
		// priority, then the case where no characters are alive, and otherwise the water case. For
		// example, with no demo and zero characters alive, the title key becomes
		// "GameOverAllDead_Title".
		string tempCtxString = (TPSingleton<DemoManager>.Get(true) != null ? "Demo" : (CharacterEntity.__NbCharactersAlive == 0 ? "AllDead" : "Water"));
		_titleLbl.text = Localization.Get("GameOver" + tempCtxString + "_Title");
		_descLbl.text = Localization.Get("GameOver" + tempCtxString + "_Desc");

		// Demo builds show the buy button in place of the score, so only one of the two is active.
		if (TPSingleton<DemoManager>.Get(true) != null)
		{
			_buyBtnGO.SetActive(true);
			_scoreContainerGO.SetActive(false);
		}
		else
		{
			_buyBtnGO.SetActive(false);
			_scoreContainerGO.SetActive(true);
			// One is subtracted from the day number so that only finished days are counted. On day
			// 5 the label is formatted with 4.
			_scoreLbl.text = Localization.Format("YouSurvived_caps", TPSingleton<DayManager>.Get(false)._DayNumber - 1);
		}
	}
	
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		
		TPSingleton<SoundManager>.Get(false).StopMusic();

		// Disable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(false, false);
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		// Re-enable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(true, false);
	}

	public void OnBuyBtnClicked()
	{
		// Opens one of two store pages, depending on whether a SteamChecker instance is found.
		Application.OpenURL(TPSingleton<SteamChecker>.Get(true) != null ? "http://store.steampowered.com/app/384310/" : "http://www.dlgamer.us/deadinbermuda.html");
	}
	#endregion
}
