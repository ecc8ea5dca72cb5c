/*
 * Tracks the game's achievements and reports them to Google Play Games. Gameplay code calls the
 * public On... methods or sets MaxSurvivedDays and MapExplored, while crafting and story unlocks
 * arrive as GameFlag ValueChanged events that OnEnable subscribes and OnDisable unsubscribes. Each
 * unlock looks up one Achievement_t entry by its internal ID, marks it achieved so this object
 * reports it only once, and sends it through GooglePlayManager after
 * ConvertSteamAchievementToGooglePlay maps the internal ID to the Google Play ID. Progress
 * achievements skip that mapping and send step counts straight to GooglePlayManager.
 */
using System;
using UnityEngine;





class GooglePlayAchievements : TPSingleton<GooglePlayAchievements>
{
    #region Members
    /// <summary>
    /// The IDs here are the keys UnlockAchievement looks up and the cases
    /// ConvertSteamAchievementToGooglePlay maps; an ID missing from this array only logs an error
    /// and unlocks nothing. Every entry starts unachieved in each new instance.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t("NightWithoutFire"),
        new Achievement_t("DeathHunger"),
        new Achievement_t("DeathFatigue"),
        new Achievement_t("DeathSickness"),
        new Achievement_t("DeathInjury"),
        new Achievement_t("DeathDepression"),
        new Achievement_t("GameCompleted"),
        new Achievement_t("GameCompletedAlone"),
        new Achievement_t("GameCompletedEverybody"),
        new Achievement_t("SkillMaxed"),
        new Achievement_t("CharacterAllTraitsDiscovered"),
        new Achievement_t("RelationshipMax"),
        new Achievement_t("RelationshipMin"),
        new Achievement_t("ResearchComplete"),
        new Achievement_t("CraftFruitBasket"),
        new Achievement_t("CraftHuntingBow"),
        new Achievement_t("CraftMeatDryer"),
        new Achievement_t("CraftFire"),
        new Achievement_t("CraftFishingRod"),
        new Achievement_t("CraftGatheringTools"),
        new Achievement_t("CraftInfirmary"),
        new Achievement_t("CraftCookingPot"),
        new Achievement_t("CraftSleepingArea"),
        new Achievement_t("AlejandroWintersRomance"),
        new Achievement_t("AlejandroJuliaRomance"),
        new Achievement_t("JuliaKilledJacob"),
        new Achievement_t("JuliaKilledBob"),
        new Achievement_t("PeedOnCairn"),
    };


    // Stats
    private int _maxSurvivedDays = 0;
    /// <summary>
    /// Recomputed in OnCharacterDied as the sum of the five per-cause counters below.
    /// </summary>
    private int _totalDeaths = 0;
    private int _hungerDeaths = 0;
    private int _fatigueDeaths = 0;
    private int _sicknessDeaths = 0;
    private int _injuryDeaths = 0;
    private int _depressionDeaths = 0;
    /// <summary>
    /// Highest value ever given to MapExplored; lower values are ignored.
    /// </summary>
    private int _mapExplored = 0;



    /// <summary>
    /// Reset to false in OnEnable.
    /// </summary>
    private bool m_bRequestedStats;
    private bool m_bStatsValid;
    /// <summary>
    /// Raised after any new unlock and after every OnCharacterDied call.
    /// </summary>
    private bool m_bStoreStats;


    #endregion


    #region Debug
    public SteamStatsAndAchievementsDebug CustomDebug = new SteamStatsAndAchievementsDebug();

    [System.Serializable]
    public class SteamStatsAndAchievementsDebug
    {

    }
    #endregion


    #region Classes
    /// <summary>
    /// One achievement's local state: the ID is fixed at construction, name and description start
    /// null, and m_bAchieved stops a second report.
    /// </summary>
    class Achievement_t
    {
        public readonly string m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;


        public Achievement_t(string achievementID)
        {
            this.m_eAchievementID = achievementID;
            this.m_strName = null;
            this.m_strDescription = null;
            this.m_bAchieved = false;
        }
    }
    #endregion


    #region Initialization
    protected override void OnEnable()
    {
        base.OnEnable();



        // Cleared on every enable, so they hold no state from an earlier enable.
        m_bRequestedStats = false;
        m_bStatsValid = false;

        // Subscribing needs the GameFlags singleton and each named flag to exist at enable time;
        // otherwise SetFlagCallback returns or logs, and that achievement can't unlock through its
        // flag. Each flag and handler pair here must match the one in OnDisable so the removal
        // finds the same delegate.
        SetFlagCallback("FireCamp", OnFlagChangedFireCamp);
        SetFlagCallback("FishingRod", OnFlagChangedFishing);
        SetFlagCallback("HuntingBow", OnFlagChangedBow);
        SetFlagCallback("GatheringTools", OnFlagChangedGathering);
        SetFlagCallback("FruitBasket", OnFlagChangedBasket);
        SetFlagCallback("SleepingArea", OnFlagChangedSleeping);
        SetFlagCallback("CookingPot", OnFlagChangedPot);
        SetFlagCallback("MeatDryer", OnFlagChangedDryer);
        SetFlagCallback("Infirmary", OnFlagChangedInfirmary);
        SetFlagCallback("ALEJANDRO-WINTERS_6", OnFlagChangedAlejandroWintersRomance);
        SetFlagCallback("ALEJANDRO-JULIA_5", OnFlagChangedAlejandroJuliaRomance);
        SetFlagCallback("JULIA_SPY_JACOB_3", OnFlagChangedJuliaKilledJacob);
        SetFlagCallback("JULIA_SPY_BOB_3", OnFlagChangedJuliaKilledBob);
        SetFlagCallback("PeedOnCairn", OnFlagChangedPeedOnCairn);



        Debug.Log("--- GooglePlayAchievements, OnEnable ---");
    }
    protected override void OnDisable()
    {
        // Removal with the same method group matches the delegate added in OnEnable, so disabled
        // instances stop receiving flag changes and the flags no longer hold a reference to them.
        SetFlagCallback("FireCamp", OnFlagChangedFireCamp, true);
        SetFlagCallback("FishingRod", OnFlagChangedFishing, true);
        SetFlagCallback("HuntingBow", OnFlagChangedBow, true);
        SetFlagCallback("GatheringTools", OnFlagChangedGathering, true);
        SetFlagCallback("FruitBasket", OnFlagChangedBasket, true);
        SetFlagCallback("SleepingArea", OnFlagChangedSleeping, true);
        SetFlagCallback("CookingPot", OnFlagChangedPot, true);
        SetFlagCallback("MeatDryer", OnFlagChangedDryer, true);
        SetFlagCallback("Infirmary", OnFlagChangedInfirmary, true);
        SetFlagCallback("ALEJANDRO-WINTERS_6", OnFlagChangedAlejandroWintersRomance, true);
        SetFlagCallback("ALEJANDRO-JULIA_5", OnFlagChangedAlejandroJuliaRomance, true);
        SetFlagCallback("JULIA_SPY_JACOB_3", OnFlagChangedJuliaKilledJacob, true);
        SetFlagCallback("JULIA_SPY_BOB_3", OnFlagChangedJuliaKilledBob, true);
        SetFlagCallback("PeedOnCairn", OnFlagChangedPeedOnCairn, true);
    }
    #endregion


    #region Update
    protected override void Update()
    {
        base.Update();
    }
    #endregion


    public void SetFlagCallback(string flagId, GameFlag.FlagDelegateValue del, bool unsubscribe = false)
    {
        // With no GameFlags singleton available, both subscribing and unsubscribing are skipped
        // without a log.
        if(TPSingleton<GameFlags>.Get(true) == null)
            return;
        GameFlag flag = TPSingleton<GameFlags>.Get(false).GetFlag(flagId);
        if (flag != null)
        {
            if (unsubscribe)
            {
                // In C#, removing a handler that was never added leaves the event unchanged.
                flag.ValueChanged -= del;
            }
            else
            {
                flag.ValueChanged += del;
            }
        }
        else
        {
            // A missing flag is logged and the call returns normally, so the other subscriptions
            // still go ahead.
            TPDebug.LogError("InitFlagCallback() failed because there is no flag with id " + flagId, this);
        }
    }

    #region Achievements
    private void UnlockAchievement(Achievement_t achievement)
    {
        // Repeat calls for an earned achievement do nothing: no second report and no change to
        // m_bStoreStats.
        if (achievement.m_bAchieved)
            return;

        // The entry is marked before the report is sent, and the report's outcome is not checked
        // here.
        achievement.m_bAchieved = true;

        Debug.Log("______ unlock achievement " + achievement.m_eAchievementID + " ______");

        // The internal ID is translated first because the Google Play report expects that
        // platform's ID.
        GooglePlayManager.SetAchievementEarned(ConvertSteamAchievementToGooglePlay(achievement.m_eAchievementID));

        m_bStoreStats = true;
    }

    private void UnlockAchievement(string achievementId)
    {
        // GetAchievementByID has already logged an unknown ID, so a null result is simply ignored.
        Achievement_t achievement = GetAchievementByID(achievementId);
        if (achievement != null)
        {
            UnlockAchievement(achievement);
        }
    }

    private Achievement_t GetAchievementByID(string id)
    {
        // Linear search over the 28 fixed entries, matched by exact string comparison.
        foreach (Achievement_t achievement in m_Achievements)
        {
            if (achievement.m_eAchievementID == id)
            {
                return achievement;
            }
        }
        // Reached only when no entry matched; callers must handle the null that follows.
        TPDebug.LogError("GetAchievementByID() => Achievement not found: " + id, this);
        return null;
    }
    #endregion


    #region Events
    /// <summary>
    /// Write-only and increase-only: setting 5 then 3 keeps 5 and sends nothing the second time.
    /// Each increase sends the same count to all four day achievements, so each tier unlocks when
    /// the count meets its own threshold.
    /// </summary>
    public int MaxSurvivedDays
    {
        set
        {
            if(value > _maxSurvivedDays)
            {
                _maxSurvivedDays = value;

                // SetAchievementProgress uses SetStepsAtLeast, so steps on the Google Play side
                // are never lowered.
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAX_SURVIVED_DAYS_1", _maxSurvivedDays);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAX_SURVIVED_DAYS_2", _maxSurvivedDays);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAX_SURVIVED_DAYS_3", _maxSurvivedDays);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAX_SURVIVED_DAYS_4", _maxSurvivedDays);
            }
        }
    }

    /// <summary>
    /// Same increase-only rule as MaxSurvivedDays, sending the new value to four exploration tiers.
    /// </summary>
    public int MapExplored
    {
        set
        {
            if (value > _mapExplored)
            {
                _mapExplored = value;

                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAP_EXPLORED_1", _mapExplored);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAP_EXPLORED_2", _mapExplored);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAP_EXPLORED_3", _mapExplored);
                GooglePlayManager.SetAchievementProgress("YOUR_ACHIEVEMENT_ID_MAP_EXPLORED_4", _mapExplored);
            }
        }
    }

    /// <summary>
    /// An unknown stateID unlocks nothing and counts nothing, but still recomputes the total and
    /// raises m_bStoreStats.
    /// </summary>
    public void OnCharacterDied(string stateID)
    {
        switch (stateID)
        {
            case "Hunger":
                // Only the first death of each cause unlocks; later ones only raise the counter.
                this.UnlockAchievement("DeathHunger");
                _hungerDeaths++;
                break;
            case "Fatigue":
                this.UnlockAchievement("DeathFatigue");
                _fatigueDeaths++;
                break;
            case "Sickness":
                this.UnlockAchievement("DeathSickness");
                _sicknessDeaths++;
                break;
            case "Injury":
                this.UnlockAchievement("DeathInjury");
                _injuryDeaths++;
                break;
            case "Depression":
                this.UnlockAchievement("DeathDepression");
                _depressionDeaths++;
                break;
        }


        // Summed rather than incremented so the total always equals the per-cause counts, e.g. 2
        // hunger and 1 injury give 3.
        _totalDeaths = _hungerDeaths + _fatigueDeaths + _sicknessDeaths + _injuryDeaths + _depressionDeaths;


        m_bStoreStats = true;
    }

    public void OnNightWithoutFire()
    {
        UnlockAchievement("NightWithoutFire");
    }

    /// <summary>
    /// Completion always unlocks; then at most one of the two survivor-count achievements follows.
    /// </summary>
    public void OnGameCompleted(int nbSurvivors)
    {
        UnlockAchievement("GameCompleted");
        // Alone is checked first, so if the game has a single character, one survivor unlocks
        // Alone and never Everybody. With four characters, four survivors unlock Everybody and two
        // or three unlock neither.
        if (nbSurvivors == 1)
        {
            UnlockAchievement("GameCompletedAlone");
        }
        else if (nbSurvivors == TPSingleton<Logic>.Get().Characters.Length)
        {
            UnlockAchievement("GameCompletedEverybody");
        }
    }

    public void OnCharacterSkillMaxed()
    {
        // Called whenever any character maxes a skill; repeats are dropped by UnlockAchievement.
        this.UnlockAchievement("SkillMaxed");
    }

    public void OnCharacterAllTraitsDiscovered()
    {
        this.UnlockAchievement("CharacterAllTraitsDiscovered");
    }

    public void OnCharactersRelationshipReachedValue(float val)
    {
        // Exact float equality is used, so only values of exactly the opinion maximum (100) or
        // minimum (-100) trigger these unlocks.
        if (val == DataCharacterOpinion.__MAX_OPINION_VALUE)
        {
            this.UnlockAchievement("RelationshipMax");
        }
        else if (val == DataCharacterOpinion.__MIN_OPINION_VALUE)
        {
            this.UnlockAchievement("RelationshipMin");
        }
    }

    public void OnCraftingResearchComplete()
    {
        // Unlocks once, on the first call.
        UnlockAchievement("ResearchComplete");
    }

    /// <summary>
    /// Flag handlers unlock only when the flag turns true; a change back to false does nothing, and
    /// an earned achievement stays earned.
    /// </summary>
    public void OnFlagChangedFireCamp(bool val)
    {
        // Logs every change of this flag, true or false.
        Debug.Log("--- OnFlagChangedFireCamp, val: " + val +  " ---");
        if (val)
        {
            this.UnlockAchievement("CraftFire");
        }
    }

    public void OnFlagChangedFishing(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftFishingRod");
        }
    }

    public void OnFlagChangedBow(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftHuntingBow");
        }
    }

    public void OnFlagChangedGathering(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftGatheringTools");
        }
    }

    public void OnFlagChangedBasket(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftFruitBasket");
        }
    }

    public void OnFlagChangedSleeping(bool val)
    {
        // Logs every change of this flag, true or false.
        Debug.Log("--- OnFlagChangedSleeping, val: " + val + " ---");
        if (val)
        {
            this.UnlockAchievement("CraftSleepingArea");
        }
    }

    public void OnFlagChangedPot(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftCookingPot");
        }
    }

    public void OnFlagChangedDryer(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftMeatDryer");
        }
    }

    public void OnFlagChangedInfirmary(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("CraftInfirmary");
        }
    }

    public void OnFlagChangedAlejandroWintersRomance(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("AlejandroWintersRomance");
        }
    }

    public void OnFlagChangedAlejandroJuliaRomance(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("AlejandroJuliaRomance");
        }
    }

    public void OnFlagChangedJuliaKilledJacob(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("JuliaKilledJacob");
        }
    }

    public void OnFlagChangedJuliaKilledBob(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("JuliaKilledBob");
        }
    }

    public void OnFlagChangedPeedOnCairn(bool val)
    {
        if (val)
        {
            this.UnlockAchievement("PeedOnCairn");
        }
    }
    #endregion


    /// <summary>
    /// Maps an internal ID to its Google Play ID. An ID with no case is returned unchanged and
    /// would be reported under the internal name. Every ID in m_Achievements has a case here, so a
    /// new achievement needs an entry in both places.
    /// </summary>
    public string ConvertSteamAchievementToGooglePlay(string steamAchievementId)
    {
        string googlePlayAchievementId = steamAchievementId;

        switch (steamAchievementId)
        {
            case "NightWithoutFire":    googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_NIGHT_WITHOUT_FIRE"; break;
            case "DeathHunger":         googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_DEATH_HUNGER"; break;
            case "DeathFatigue":        googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_DEATH_FATIGUE"; break;
            case "DeathSickness":       googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_DEATH_SICKNESS"; break;
            case "DeathInjury":         googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_DEATH_INJURY"; break;
            case "DeathDepression":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_DEATH_DEPRESSION"; break;
            case "GameCompleted":       googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_GAME_COMPLETED"; break;
            case "GameCompletedAlone":  googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_GAME_COMPLETED_ALONE"; break;
            case "GameCompletedEverybody": googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_GAME_COMPLETED_EVERYBODY"; break;
            case "SkillMaxed":          googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_SKILL_MAXED"; break;
            case "CharacterAllTraitsDiscovered": googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CHARACTER_ALL_TRAITS_DISCOVERED"; break;
            case "RelationshipMax":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_RELATIONSHIP_MAX"; break;
            case "RelationshipMin":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_RELATIONSHIP_MIN"; break;
            case "ResearchComplete":    googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_RESEARCH_COMPLETE"; break;
            case "CraftFire":           googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_FIRE"; break;
            case "CraftFishingRod":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_FISHING_ROD"; break;
            case "CraftHuntingBow":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_HUNTING_BOW"; break;
            case "CraftGatheringTools": googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_GATHERING_TOOLS"; break;
            case "CraftFruitBasket":    googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_FRUIT_BASKET"; break;
            case "CraftSleepingArea":   googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_SLEEPING_AREA"; break;
            case "CraftCookingPot":     googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_COOKING_POT"; break;
            case "CraftMeatDryer":      googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_MEAT_DRYER"; break;
            case "CraftInfirmary":      googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_CRAFT_INFIRMARY"; break;
            case "AlejandroWintersRomance": googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_ALEJANDRO_WINTERS_ROMANCE"; break;
            case "AlejandroJuliaRomance": googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_ALEJANDRO_JULIA_ROMANCE"; break;
            case "JuliaKilledJacob":    googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_JULIA_KILLED_JACOB"; break;
            case "JuliaKilledBob":      googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_JULIA_KILLED_BOB"; break;
            case "PeedOnCairn":         googlePlayAchievementId = "YOUR_ACHIEVEMENT_ID_PEED_ON_CAIRN"; break;
        }


        return googlePlayAchievementId;
    }


    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
