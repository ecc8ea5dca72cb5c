/*
 * Keeps several UILabels showing the same text as if they were one label. The getter reads the
 * first label, and the setter writes every non-null label. Labels that carry a UILocalize
 * component receive the value as their localization key instead of as raw text. Awake deactivates
 * the object when the first slot is empty or null, since the getter depends on it.
 */
using UnityEngine;

public class StereoscopicLabel : TPBehavior 
{
    #region External references
    public UILabel[] Lbls;
    #endregion

    #region Public methods
    public string text
    {
        get
        {
            // An empty array or a null first slot yields an empty string rather than indexing into
            // nothing.
            return Lbls.Length == 0 || Lbls[0] == null ? string.Empty : Lbls[0].text;
        }
        set
        {
            for (int i = 0; i < Lbls.Length; i++)
            {
                if (Lbls[i] != null)
                {
                    UILocalize lclz = Lbls[i].GetComponent<UILocalize>();

                    // Set text using localization methods
                    if (lclz != null)
                    {
                        lclz.key = value; //beware, we only UPDATE translation when localization is enabled!
                        // Inactive labels only receive the new key here; this setter does not
                        // refresh their displayed text.
                        if (lclz.gameObject.activeInHierarchy)
                        {
                            lclz.SendMessage("OnLocalize"); // strange, but OnLocalize is a private method in UILocalize
                        }
                    }
                    // Just set text normally
                    else
                    {
                        Lbls[i].text = value;
                    }
                }
            }
        }
    }
    #endregion

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        if(Lbls.Length == 0 || Lbls[0] == null)
        {
            TPDebug.LogError("1st Label is invalid. This needs to have at least one valid label in the first slot of the array. Disabling self...", this);
            gameObject.SetActive(false);
            return;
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
    #endregion

    #region Debug
    [System.Serializable]
    public class StereoscopicLabelDebug
    {
        public string TextToSet = "Test";
    }

    public StereoscopicLabelDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
