/*
 * Shows one trait slot as a label on a background sprite. SetValue looks the id up and shows
 * either a faded placeholder or the trait's upper-cased name, with a background chosen by whether
 * the trait is positive. The looked-up trait also drives the hover tooltip.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class CharacterTraitDisplay : TPBehavior
{
	/// <summary>
	/// The two label colors differ only in alpha, so the locked placeholder is drawn faded.
	/// </summary>
	private static Color __LABEL_COLOR_LOCKED = new Color(0.25f, 0.04f, 0.03f, 0.45f);
	private static Color __LABEL_COLOR_UNLOCKED = new Color(0.25f, 0.04f, 0.03f, 1f);
	
	private const string __SPRITENAME_BG_LOCKED = "traits_label3";
	private const string __SPRITENAME_BG_POSITIVE = "traits_label1";
	private const string __SPRITENAME_BG_NEGATIVE = "traits_label2";
	
	private const int __LABEL_SIZE_LOCKED = 24;
	private const int __LABEL_SIZE_UNLOCKED = 17;
	/// <summary>
	/// Font size used only when SetValue is called with isPopup true.
	/// </summary>
	private const int __LABEL_SIZE_UNLOCKED_POPUP = 57;

	[SerializeField] protected UISprite _bgSprt = null;
	[SerializeField] protected UILabel _nameLbl = null;
	
	protected DataTrait _trait;
	
	#region Unity
	protected override void Awake()
	{
		base.Awake();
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
	
	public void SetValue(string traitId, bool isPopup = false)
	{
		if (_bgSprt == null || _nameLbl == null)
			return;
		
		_trait = DataLookup.GetTrait(traitId);
		
		// Reached whenever the lookup finds no trait for the id.
		if (_trait == null)
		{
			_nameLbl.text = "???";
			_nameLbl.fontSize = __LABEL_SIZE_LOCKED;
			_nameLbl.color = __LABEL_COLOR_LOCKED;
			_bgSprt.spriteName = __SPRITENAME_BG_LOCKED;
		}
		else
		{
			_nameLbl.text = DataLookup.GetTraitName(traitId).ToUpper();
			if(isPopup == false)
				_nameLbl.fontSize = __LABEL_SIZE_UNLOCKED;
			else
				_nameLbl.fontSize = __LABEL_SIZE_UNLOCKED_POPUP;
			_nameLbl.color = __LABEL_COLOR_UNLOCKED;
			
			_bgSprt.spriteName = (_trait._IsPositive == true) ? __SPRITENAME_BG_POSITIVE : __SPRITENAME_BG_NEGATIVE;
		}
	}
	
	private void OnTooltip(bool show)
	{
		// With no trait, neither a show nor a hide is sent to the tooltip.
		if (_trait == null)
			return;
		
		if (show == true)
			UITooltip.ShowText( "• "+_trait.GetDesc(null) );
		else
			UITooltip.ShowText(null);
	}
	
	#region Debug
	[System.Serializable]
	public class CharacterTraitDisplayDebug
	{
	}
	public CharacterTraitDisplayDebug CustomDebug;
	
	protected override void DebugInputs ()
	{
		base.DebugInputs ();
	}
	#endregion
}
