using UnityEngine;



/// <summary>
/// Writes a default language only when none has been stored under the "Language" key.
/// </summary>
public class ForceDefaultLanguage : TPBehavior
{
    #region Debug
    public ForceDefaultLanguageDebug CustomDebug;

    [System.Serializable]
    public class ForceDefaultLanguageDebug
    {

    }


    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion


    #region Members
    public string DefaultLanguage = "English";
    #endregion


    #region Initialization
    protected override void Awake()
    {
        base.Awake();



        // Shortcut: if there is no language, then set it
        if (PlayerPrefs.GetString("Language", "None") == "None")
        {
            // Trick: Since localizationHasBeenSet is always false in Unity, just use PlayerPrefs to detect it in real
            // But since its not really set, than just show the next token
            if (Localization.localizationHasBeenSet == false)
            {
                // Yes but there is no language set in the prefs, just apply it
                PlayerPrefs.SetString("Language", this.DefaultLanguage);
            }else
            {
                // This sets the language directly and skips PlayerPrefs, so the choice is not
                // stored.
                Localization.language = this.DefaultLanguage;
            }

        }
    }
    

    protected override void Start()
    {
        base.Start();
    }
    #endregion


    #region Update
    protected override void Update()
    {
        base.Update();
    }
    #endregion


    #region OnEnable and OnDisable
    protected override void OnEnable()
    {
        base.OnEnable();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
    }
    #endregion
}
