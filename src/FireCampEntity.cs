/*
 * Models a campfire whose intensity is clamped to 0–100, sets the flame sprite's scale and, at
 * zero, clears the FireCamp game flag. Overnight decreases and direct additions both log the
 * change actually applied to the effects log, with an extra entry when the fire dies. When the
 * entity flag turns on, intensity resets to a load value, and the lit and unlit visuals are
 * swapped to match the flag. The action needs more than one assigned character, and assigning a
 * second one during the fire-camp tutorial validates that quest.
 */
using UnityEngine;

public class FireCampEntity : CampEntity
{
	public const float __MAX_INTENSITY = 100;
	public const float __MIN_SCALE = 0.2f;
	public const float __MAX_SCALE = 1.0f;

	public SpriteRenderer FlameSprite;

	[SerializeField]
	protected GameObject FireVisualsGO;
	[SerializeField]
	protected GameObject FireOffVisualsGO;
	
	protected float _intensity = 0; 
	public float Intensity
	{
		get	{ return _intensity; }
		set
		{
			_intensity = Mathf.Clamp(value, 0, __MAX_INTENSITY);
			// Linear map from intensity to scale; e.g. 0 gives 0.2, 50 gives 50/100 * 0.8 + 0.2 =
			// 0.6, and 100 gives 1.0.
			float newScale = _intensity / __MAX_INTENSITY * (__MAX_SCALE - __MIN_SCALE) + __MIN_SCALE;
			FlameSprite.transform.localScale = new Vector3(newScale, newScale, newScale);

			// Exactly 0 is reachable because the clamp floors any overshoot there.
			if (_intensity == 0)
				TPSingleton<GameFlags>.Get().GetFlag("FireCamp").value = false;
		}
	}

	public FireEntityDebug CustomDebug;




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
	

	public void DecreaseFireIntensity(int nbTimes)
	{
		float prevInt = Intensity;
		// Each step rolls a random amount from the range and rounds it to a whole number; each
		// subtraction clamps at 0, so e.g. 10 with rolls 6 and 7 ends at 0 and reports -10.
		for (; nbTimes > 0; --nbTimes)
		{
			float offset = Mathf.Round(Random.Range(DataLookup.__FIRE_INTENSITY_OVERNIGHT_DECREASE_RANGE.x, DataLookup.__FIRE_INTENSITY_OVERNIGHT_DECREASE_RANGE.y));
			Intensity -= offset;
		}
		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Fire intensity decreased: {0} -> {1}", prevInt, Intensity), this);

		float curIntOffset = Intensity - prevInt;
		// Negative values already carry a minus sign, so "+" is added only for non-negative
		// changes; the first color tag switches once intensity drops below the critical threshold.
		TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_FireIntensity", (curIntOffset < 0) ? string.Empty : "+", curIntOffset, Intensity, (Intensity < DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD) ? "[FF0000]" : "[9E393A]", "[9E393A]"));
		if (Intensity == 0)
			TPSingleton<EffectsLog>.Get().AddEntry(string.Format("[b]{0}{2}{1}[/b]", "[FF0000]", "[9E393A]", Localization.Get("LOG_FireDied")));
	}

	public void AddIntensity(float offset)
	{
		float prevInt = Intensity;
		// E.g. 95 plus 10 clamps to 100, so the logged offset is +5.
		Intensity += offset;
		// The change actually applied after clamping.
		offset = Intensity - prevInt;
		TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_FireIntensity", (offset < 0) ? string.Empty : "+", offset, Intensity, (Intensity < DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD) ? "[FF0000]" : "[9E393A]", "[9E393A]"));
		if (Intensity == 0)
			TPSingleton<EffectsLog>.Get().AddEntry(string.Format("[b]{0}{2}{1}[/b]", "[FF0000]", "[9E393A]", Localization.Get("LOG_FireDied")));
	}

	public override void OnEntityFlagValueChanged(bool flagVal)
	{
		base.OnEntityFlagValueChanged(flagVal);
		if (flagVal)
		{
			// Need this gotcha because it is called on a new day, even if we do not have any action that would set the flag
			Intensity = TPSingleton<Logic>.Get().FireCampIntensityOnLoad;
			// The sprites are prepared for a fade-in only when the flag turns on while time is
			// advancing.
			if (TPSingleton<DayManager>.Get()._AdvancingTime)
			{
				DoToAllSubComponents<SpriteRenderer>((r) => { PrepareForFadeIn(r); });
			}
		}
		// The visuals are swapped for both flag values.
		FireVisualsGO.SetActive(flagVal);
		FireOffVisualsGO.SetActive(!flagVal);
	}

	public override bool _NeedsToExecuteAction
	{
		get { return base._NeedsToExecuteAction && _AssignedCharacters.Count > 1; } // Overridden since the AssignedCharacter must transform into an AssignedCharacters
	}


	public override void OnCharacterAssigned(CharacterEntity character)
	{
		base.OnCharacterAssigned(character);

		// Gotcha for tutorial
		if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_FIRECAMP")
		{
			// The null check skips callbacks with no character; the quest validates only once at
			// least two are assigned.
			if (character != null && _AssignedCharacters.Count >= 2)
			{
				TPSingleton<QuestManager>.Get().ValidateCurrentQuestFlag();
			}
		}
	}

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class FireEntityDebug
	{
		public float Intensity;
	}
	#endregion
}
