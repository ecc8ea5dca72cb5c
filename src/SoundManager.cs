using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// This class defines a singleton used for sound manipulation (say that 10x really fast, lol)
/// </summary>
public class SoundManager : TPSingleton<SoundManager>
{
    /* ------------------------------------------
    VARIABLES
    ------------------------------------------ */

    //These variable can be accessed from other scripts
    //----------------------
    // PUBLIC /
    //------------
    //References
    public AudioSource MusicAudioSource; //Music's volume will adapt to the Music Volume. It has to be of one the sources contained in MusicAudioSources
    /// <summary>
    /// Only the source chosen through SetMusic becomes MusicAudioSource; null entries in this array
    /// are skipped both in Awake and in SetMusic.
    /// </summary>
    public AudioSource[] MusicAudioSources; //The different music sources in the scene. Only one of them will be played during the game

    /// <summary>
    /// Used by FadeMusicAttenuation whenever the caller passes -1 as the duration. With the default
    /// of 2, a fade from 1 to 0.2 reaches 0.6 after one second.
    /// </summary>
    public float MusicAttenuationDuration = 2; //Duration of the interpolation of the attenuation (aka when fading)

    [SerializeField]
    protected UIPlaySound _characterDragSfx;
    [SerializeField]
    protected UIPlaySound _characterDropSfx;

    [SerializeField]
    protected UIPlaySound _characterDropFailSfx;

    [SerializeField]
    protected UIPlaySound _characterDeadSfx;

    [SerializeField]
    protected UIPlaySound _entityHoverSfx;
    [SerializeField]
    protected UIPlaySound _eatFoodSfx;
    [SerializeField]
    protected UIPlaySound _popupSwipeSfx;
    [SerializeField]
    protected UIPlaySound _gaugeTickSfx;

    [SerializeField]
    protected UIPlaySound _dleGiveItemSfx;
    [SerializeField]
    protected UIPlaySound _dleFloatingTextSfx;
    [SerializeField]
    protected UIPlaySound _dleLevelUpSfx;
    [SerializeField]
    protected UIPlaySound _dleNewRoomSfx;

    [SerializeField]
    protected UIPlaySound _fightSfx;
    [SerializeField]
    protected UIPlaySound _fightHitSfx;
    [SerializeField]
    protected UIPlaySound _fightSignSfx;

    [SerializeField]
    protected UIPlaySound _skillcheckSuccessSfx;
    [SerializeField]
    protected UIPlaySound _skillcheckFailSfx;
    [SerializeField]
    protected UIPlaySound _skillcheckClickSfx;
    [SerializeField]
    protected UIPlaySound _skillcheckSwipeSfx;

    [SerializeField]
    protected UIPlaySound _camSwipeInSfx;
    [SerializeField]
    protected UIPlaySound _camSwipeOutSfx;

    [SerializeField]
    protected UIPlaySound _craftedEntityAppearSfx;

    [SerializeField]
    protected UIPlaySound _getDrunkSfx;

    /// <summary>
    /// Kept in [0;1] by the setter. Every assignment also writes the "SFXVolume" PlayerPref and
    /// sets the global AudioListener.volume, so it affects every source that doesn't ignore the
    /// listener volume.
    /// </summary>
    private float _sfxVolume = 1; //[0;1]. This is the raw value (the value within the interface, not the one used on Unity's AudioListener
    public float SfxVolume
    {
        get { return _sfxVolume; }
        set
        {
            //Set the volume
            _sfxVolume = Mathf.Clamp01(value);

            //Save
            PlayerPrefs.SetFloat("SFXVolume", _sfxVolume);

            //Set the AudioListener volume (global sfx)
            AudioListener.volume = _sfxVolume;
        }
    }

    /// <summary>
    /// Every assignment saves "MusicVolume" and reapplies it to the current music source. The
    /// source's real volume is this value times MusicAttenuation, so 0.7 with an attenuation of 0.5
    /// gives 0.35.
    /// </summary>
    private float _musicVolume = 1; //[0;1]. This is the raw value (the value within the interface, not the one used on MusicAudioSource's Volume
    public float MusicVolume
    {
        get { return _musicVolume; }
        set
        {
            //Set the volume
            _musicVolume = Mathf.Clamp01(value);

            //Save
            PlayerPrefs.SetFloat("MusicVolume", _musicVolume);

            //Set the AudioSource volume
            UpdateMusicAudioSourceVolume();
        }
    }

    /// <summary>
    /// Not saved, unlike the two volumes, so it starts again at 1 each time this component is
    /// created. FadeMusicAttenuation is the way to change it smoothly.
    /// </summary>
    private float _musicAttenuation = 1; //[0;1].When a BIG event occurs (enigma, popup), the volume might be attenuated (as it would make no sense to have EaaaaarthQUAKE sounds and a peaceful music)
    public float MusicAttenuation
    {
        get { return _musicAttenuation; }
        set
        {
            //Set the volume
            _musicAttenuation = Mathf.Clamp01(value);

            //Set the AudioSource volume
            UpdateMusicAudioSourceVolume();
        }
    }
    //---
    
    /// <summary>
    /// -1 in _fadeAttenuationStartTime means no fade is running, and UpdateFadeMusicAttenuation
    /// returns at once while it holds that value.
    /// </summary>
    private float _fadeAttenuationStartTime = -1;
    private float _fadeAttenuationDuration;
    private float _fadeAttenuationSource;
    private float _fadeAttenuationTarget;

    [System.Serializable]
    public class SoundManagerDebug
    {

        /* ------------------------------------------
        CONSTRUCTORS
        ------------------------------------------ */
        public SoundManagerDebug()
        {

        }
    }

    public SoundManagerDebug CustomDebug;

    /* ------------------------------------------
    FUNCTIONS
    ------------------------------------------ */

    protected override void Awake()
    {
        // Pre-Register the singleton with TPSingleton
        base.Awake();


        // Music sources have to ignore the listener volume before the volumes are loaded below.
        // Otherwise the SFX volume held by AudioListener would also scale the music.
        _fadeAttenuationStartTime = -1;

        //Set ignoreListenerVolume to all MusicAudioSources: They're irrelevant (each music's volume will then only depend on MusicVolume)
        for (int v = 0; v < MusicAudioSources.Length; v++)
        {
            if (MusicAudioSources[v] != null)
                MusicAudioSources[v].ignoreListenerVolume = true;
        }

        //Get the saved volumes and apply them
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.7f);
        // When nothing is saved yet, music defaults to 0.7 and effects to 0.5. Both setters clamp
        // and write the value back right away, so the prefs exist after the first run.
        SfxVolume = PlayerPrefs.GetFloat("SFXVolume", 0.5f);

        // Check if a game was loaded
        if (TPSingleton<SaveManager>.Get(true) && !TPSingleton<SaveManager>.Get()._IsLoadedGame)
        {
            // New game: switch to source 2, which also starts it through SetMusic, then call
            // PlayMusic(0) so a picker on that source plays its track 0. If index 2 is out of
            // range or null, SetMusic does nothing and PlayMusic acts on whatever source was
            // assigned in the inspector.
            SetMusic(Constants.__MUSIC_INDEX_NEW_GAME);
            PlayMusic(0);
        }
        // Otherwise, no music
        else
        {
            // Loaded game, or no SaveManager: PlayMusic(-1) still plays the inspector-assigned
            // source. A picker on it receives -1 as the index.
            PlayMusic(-1);
        }
    }

    /// <summary>
	/// Use this for initialization.
	/// </summary>
    protected override void Start()
	{
        base.Start();
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
    protected override void Update()
	{
        base.Update();

        // Advances any running attenuation fade once per frame.
        UpdateFadeMusicAttenuation();
	}

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
    protected override void OnEnable()
	{
        base.OnEnable();
	}

	/// <summary>
	/// This function is called when the behaviour becomes disabled.
	/// </summary>
    protected override void OnDisable()
	{
        base.OnDisable();
	}

    /// <summary>
    /// Fades the music's attenuation to another value at a progressive speed
    /// </summary>
    /// <param name="targetAttenuation"></param>
    /// <param name="duration">(float) The fade duration. (Pass nothing or -1 to use the default one)</param>
    public void FadeMusicAttenuation(float targetAttenuation, float duration = -1)
    {
        //Update variables
        _fadeAttenuationSource = MusicAttenuation;
        _fadeAttenuationTarget = targetAttenuation;
        // Only exactly -1 selects the default duration. Other negative values are kept as they
        // are.
        _fadeAttenuationDuration = duration == -1 ? MusicAttenuationDuration : duration;

        //If the attenuation doesn't need to fade, mark it over
        if (_fadeAttenuationTarget == _fadeAttenuationSource || duration == 0)
        {
            // An equal target, or a duration of exactly 0, is applied at once with no
            // interpolation. Starting a new fade always overrides one that is still running,
            // because its source is the current attenuation.
            EndFadeMusicAttenuation();
        }

        //Otherwise start it
        else
        {
            _fadeAttenuationStartTime = Time.time;
        }
    }
    public void EndFadeMusicAttenuation()
    {
        _fadeAttenuationStartTime = -1;
        // A later fade's source is read from MusicAttenuation, so the final value has to be
        // written here to be seen.
        MusicAttenuation = _fadeAttenuationTarget; //Not handled by the update since the "_fadeAttenuationStartTime == -1" would return before.
    }
    private void UpdateFadeMusicAttenuation()
    {
        if (_fadeAttenuationStartTime == -1)
            return;

        //If this is over, mark the even over
        if (Time.time >= _fadeAttenuationStartTime + _fadeAttenuationDuration)
        {
            EndFadeMusicAttenuation();
        }
        //Otherwise, change the volume
        else
        {
            // The interpolation factor is the elapsed time divided by the duration. Lerp clamps
            // it, so a late frame can't overshoot the target before the end check catches it.
            MusicAttenuation = Mathf.Lerp(_fadeAttenuationSource, _fadeAttenuationTarget, (Time.time - _fadeAttenuationStartTime) / _fadeAttenuationDuration);
        }
    }

    /// <summary>
    /// Changing the music currently playing
    /// </summary>
    /// <param name="id">The music's ID. Look (1if you can) at the order of the MusicAudioSources variable (AudioSource[]) to find their ID in the array (starts at 0, ends at array.length -1)</param>
    public void SetMusic(int id)
    {
        // Invalid or empty slots leave the current music playing untouched.
        if (id < 0 || id >= MusicAudioSources.Length) //out of bounds
            return;
        var newMusic = MusicAudioSources[id];
        if (newMusic == null) //no music here
            return;

        // The old source has to be stopped before MusicAudioSource is replaced, or it would keep
        // playing and nothing would reference it.
        StopMusic();

        MusicAudioSource = newMusic;
        // Each source keeps its own volume, so the new one must receive music volume times
        // attenuation before it starts.
        UpdateMusicAudioSourceVolume();

        // Plays with the default index of -1, which a picker on the new source will receive.
        PlayMusic();
    }

    /// <summary>
    /// Stops the current music(s)
    /// </summary>
    public void StopMusic()
    {
        if (MusicAudioSource != null)
        {
            //Get the music rotation script (there should be at most one per music source)
            var bgMusicRot = MusicAudioSource.GetComponent<BgMusicRotation>();
            var bgMusicPicker = MusicAudioSource.GetComponent<BgMusicPicker>();

            //Stop the rotation if any, otherwise the picker, otherwise the source itself
            if (bgMusicRot != null)
            {
                // The checks run in the same order as in PlayMusic and NextMusic: rotation first,
                // then picker, then the plain source. A source that carries both scripts is only
                // ever driven through its rotation.
                bgMusicRot.Stop();
            }
            else if (bgMusicPicker != null)
            {
                bgMusicPicker.Stop();
            }
            else
            {
                MusicAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Plays the current music(s)
    /// </summary>
    public void PlayMusic(int index = -1)
    {
        //Selected music ? -> play it
        if (MusicAudioSource != null)
        {
            //Get the music rotation script (there should be at most one per music source)
            var bgMusicRot = MusicAudioSource.GetComponent<BgMusicRotation>();
            var bgMusicPicker = MusicAudioSource.GetComponent<BgMusicPicker>();

            //Play through the rotation if any, otherwise the picker, otherwise the source itself
            if (bgMusicRot != null)
            {
                bgMusicRot.PlayRandom();
            }
            else if (bgMusicPicker != null)
            {
                // The index only matters for a picker. Rotations and plain sources ignore it.
                bgMusicPicker.Play(index);
            }
            else
            {
                MusicAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Plays the next track of the current music(s) (usually, music(s) have only one track)
    /// </summary>
    public void NextMusic()
    {
        //Selected music ? -> play its next track
        if (MusicAudioSource != null)
        {
            //Get the music rotation script (there should be at most one per music source)
            var bgMusicRot = MusicAudioSource.GetComponent<BgMusicRotation>();
            // With neither script on the source, or with no source at all, nothing happens, since
            // a plain AudioSource has no next track.
            if (bgMusicRot != null)
            {
                bgMusicRot.PlayNext();
                return;
            }
            var bgMusicPicker = MusicAudioSource.GetComponent<BgMusicPicker>();
            if (bgMusicPicker != null)
            {
                bgMusicPicker.PlayNext();
                return;
            }
        }
    }

    private void UpdateMusicAudioSourceVolume()
    {
        if (MusicAudioSource != null)
        {
            // Does nothing when no source is selected. The volume is then applied once SetMusic
            // assigns a source.
            MusicAudioSource.volume = _musicVolume * MusicAttenuation;
        }
    }

    /// <summary>
    /// Plays the drag sound.
    /// </summary>
    public void PlayDragSound()
    {
        // Every Play…Sound method below returns silently when its sound isn't assigned in the
        // inspector.
        if (_characterDragSfx == null)
            return;

        _characterDragSfx.Play();
    }

	/// <summary>
	/// Plays the drop sound.
	/// </summary>
	public void PlayDropSound()
	{
        if (_characterDropSfx == null)
			return;

        _characterDropSfx.Play();
	}

	/// <summary>
	/// Plays the drop fail sound (the one the player hear when he releases a character somewhere that isnt a proper destination).
	/// </summary>
	public void PlayDropFailSound()
	{
        if (_characterDropFailSfx == null)
			return;

        _characterDropFailSfx.Play();
	}

    /// <summary>
    /// Plays the character death sound.
    /// </summary>
    public void PlayCharacterDeadSound()
    {
        if (_characterDeadSfx == null)
            return;

        _characterDeadSfx.Play();
    }

    /// <summary>
    /// Plays the entity hover sound.
    /// </summary>
    public void PlayEntityHoverSound()
    {
        if (_entityHoverSfx == null)
            return;

        _entityHoverSfx.Play();
    }

    /// <summary>
    /// Plays the food eating sound.
    /// </summary>
    public void PlayEatFoodSound()
    {
        if (_eatFoodSfx == null)
            return;

        _eatFoodSfx.Play();
    }

    /// <summary>
    /// Plays the popup swip sound.
    /// </summary>
    public void PlayPopupSwipeSound()
    {
        if (_popupSwipeSfx == null)
            return;

        _popupSwipeSfx.Play();
    }

    /// <summary>
    /// Plays the dle get item sound.
    /// </summary>
    public void PlayDLEGiveItemSound()
    {
        if (_dleGiveItemSfx == null)
            return;

        _dleGiveItemSfx.Play();
    }

    /// <summary>
    /// Plays the dle floating text sound.
    /// </summary>
    public void PlayDLEFloatingTextSound()
    {
        if (_dleFloatingTextSfx == null)
            return;

        _dleFloatingTextSfx.Play();
    }

    /// <summary>
    /// Plays the dle level up sound.
    /// </summary>
    public void PlayDLELevelUpSound()
    {
        if (_dleLevelUpSfx == null)
            return;

        _dleLevelUpSfx.Play();
    }

    /// <summary>
    /// Plays the dle new room sound.
    /// </summary>
    public void PlayDLENewRoomSound()
    {
        if (_dleNewRoomSfx == null)
            return;

        _dleNewRoomSfx.Play();
    }


    /// <summary>
    /// Plays the fight sound.
    /// </summary>
    public void PlayFightSound()
    {
        if (_fightSfx == null)
            return;

        _fightSfx.Play();
    }


    /// <summary>
    /// Plays the fight hit sound.
    /// </summary>
    public void PlayFightHitSound()
    {
        if (_fightHitSfx == null)
            return;

        _fightHitSfx.Play();
    }


    /// <summary>
    /// Plays the fight sign sound.
    /// </summary>
    public void PlayFightSignSound()
    {
        if (_fightSignSfx == null)
            return;

        _fightSignSfx.Play();
    }

    /// <summary>
    /// Plays the skillcheck success sound.
    /// </summary>
    public void PlaySkillcheckSuccessSound()
    {
        if (_skillcheckSuccessSfx == null)
            return;

        _skillcheckSuccessSfx.Play();
    }

    /// <summary>
    /// Plays the skillcheck fail sound.
    /// </summary>
    public void PlaySkillcheckFailSound()
    {
        if (_skillcheckFailSfx == null)
            return;

        _skillcheckFailSfx.Play();
    }

    /// <summary>
    /// Plays the skillcheck click sound.
    /// </summary>
    public void PlaySkillcheckClickSound()
    {
        if (_skillcheckClickSfx == null)
            return;

        _skillcheckClickSfx.Play();
    }

    /// <summary>
    /// Plays the skillcheck swipe sound.
    /// </summary>
    public void PlaySkillcheckSwipeSound()
    {
        if (_skillcheckSwipeSfx == null)
            return;

        _skillcheckSwipeSfx.Play();
    }

    /// <summary>
    /// Plays the cam swipe in sound.
    /// </summary>
    public void PlayCamSwipeInSound()
    {
        if (_camSwipeInSfx == null)
            return;

        _camSwipeInSfx.Play();
    }

    /// <summary>
    /// Plays the cam swipe out sound.
    /// </summary>
    public void PlayCamSwipeOutSound()
    {
        if (_camSwipeOutSfx == null)
            return;

        _camSwipeOutSfx.Play();
    }

    /// <summary>
    /// Plays the crafted entity appear sfx sound.
    /// </summary>
    public void PlayCraftedEntityAppearSfxSound()
    {
        if (_craftedEntityAppearSfx == null)
            return;

        _craftedEntityAppearSfx.Play();
    }

    /// <summary>
    /// Plays the gauge tick sound.
    /// </summary>
    public void PlayGaugeTickSound()
    {
        if (_gaugeTickSfx == null)
            return;

        _gaugeTickSfx.Play();
    }

    /// <summary>
    /// Plays the get drunk sound.
    /// </summary>
    public void PlayGetDrunkSound()
    {
        if (_getDrunkSfx == null)
            return;

        _getDrunkSfx.Play();
    }

	/* ------------------------------------------
     DEBUG
    ------------------------------------------ */

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
