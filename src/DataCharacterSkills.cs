/*
 * Tracks one character's value and xp in a skill and derives effective values from them. State
 * penalties adjust the stored 0 to 100 value into the modified value, and a hidden bonus from the
 * skill data turns that into the final value. The final value maps to an action modifier centred
 * on 50. Xp is scaled by trait multipliers and rolls over into levels recursively, up to 100.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class DataCharacterSkill {
    public const float __MAX_VALUE = 100f;

    public DataSkill Skill;
    [SerializeField] protected float Value;
    /// <summary>
    /// Unlike Value, xp is not serialized.
    /// </summary>
    protected float Xp;

    public DataCharacterSkill(DataCharacterSkill original) {
        Skill    = original.Skill;
        Value    = original.Value;
        Xp       = original.Xp;
    }

    public DataCharacterSkill(DataSkill dataSkill, float val, float xp) {
        Skill    = dataSkill;
        Value    = val;
        Xp       = xp;
    }

    public float GetOriginalValue(bool roundValue=false) {
        return (roundValue) ? Mathf.Round(Value) : Value;
    }

    public float GetModifier(CharacterEntity character, bool roundValue=false) {
        float finalModifier = 0f;

        finalModifier += GetStateModifier(character);
        
        return (roundValue) ? Mathf.Round(finalModifier) : finalModifier;
    }

    //! Returns a modifier given the target's state (fatigue, sickness, etc.).
    //!  \note: % modifier based on the character state.
    public float GetStateModifier(CharacterEntity character) {
        float finalModifier = 0f;

        // Fatigue always applies, plus one state chosen by the skill's category. Each scales the
        // base value as a percentage: value 60 with a Fatigue modifier of -20 gives -20 * 60 *
        // 0.01 = -12.
        finalModifier += character.GetStateModifier("Fatigue") * GetOriginalValue() * 0.01f;

        if (Skill._Category == E_SkillCategory.Physical) {
            finalModifier += character.GetStateModifier("Injury")    * GetOriginalValue() * 0.01f;
        } else if (Skill._Category == E_SkillCategory.Food) {
            finalModifier += character.GetStateModifier("Sickness")  * GetOriginalValue() * 0.01f;
        } else if (Skill._Category == E_SkillCategory.Mental) {
            finalModifier += character.GetStateModifier("Depression") * GetOriginalValue() * 0.01f;
        } else if (Skill._Category == E_SkillCategory.Utility) {
            finalModifier += character.GetStateModifier("Hunger")   * GetOriginalValue() * 0.01f;
        }

        return finalModifier;
    }

    //! Returns the base value + modifier ~ the real value (ranges between -100 and + 100).
    public float GetModifiedValue(CharacterEntity character, bool roundValue = false) {
        float finalValue = Value + GetModifier(character);
        return (roundValue) ? Mathf.Round(finalValue) : finalValue;
    }

    //! Returns the modified value + bonus ~ the real value (ranges between -100 and + 100), modified by an extra "random" value.
    public float GetFinalValue(CharacterEntity character) {
        float baseValue = GetModifiedValue(character);
        return baseValue + Skill.GetHiddenBonusValueForSkillValue(baseValue);
    }

    //! Returns the percentage modifier to use when handling an action, ranges between -1 (terrible) and +1 (amazing).
    public float GetActionModifier(CharacterEntity character) {
        // Centred on 50: a final value of 70 gives 0.2 and 30 gives -0.2, both before the
        // DataLookup factor.
        return ((GetFinalValue(character) - 50f) * 0.01f) * DataLookup.__ACTIONBONUS_SKILLS_FACTOR;
    }

    //! Returns the percentage modifier to use when handling an action and has to be displayed, times 100f. Ranges between -100% (terrible) and +100% (amazing).
    public float GetDisplayActionModifier(CharacterEntity character) {
        return Mathf.Round(GetActionModifier(character) * __MAX_VALUE);
    }

    public void AddToValue(float offset) {
        SetValue(Value + offset);
    }

    public void SetValue(float val) {
        // Clamped to 0 to 100. At 100, xp is filled to the threshold and an achievement may be
        // reported while time is not advancing.
        Value = Mathf.Clamp(val, 0, __MAX_VALUE);

        if (Value == __MAX_VALUE) {
            Xp = GetXpThresholdForLevel(__MAX_VALUE);

            if (TPSingleton<GooglePlayAchievements>.Get(true) && TPSingleton<DayManager>.Get()._AdvancingTime == false) {
                TPSingleton<GooglePlayAchievements>.Get().OnCharacterSkillMaxed();
            }
        }
    }

    public float GetXp() {
        return Xp;
    }

    public float GetXpThresholdForNextLevel() {
        return Skill.GetXpThresholdPerLevelForSkillValue(Value);
    }

    public float GetXpAsPercentage01() {
        return Xp / GetXpThresholdForNextLevel();
    }

    public float GetXpThresholdForLevel(float skillValue) {
        return Skill.GetXpThresholdPerLevelForSkillValue(skillValue);
    }

    //! Returns the level that is added after the xp has been added.
    public int AddToXp(CharacterEntity character, float offset, int levelOffset = 0) {
        // Returns the number of levels the xp would add. Value itself is not changed here, so the
        // caller must apply the returned count.
        if (Value == __MAX_VALUE) {
            return 0;
        }
        // Stops the recursion once the pending levels reach the cap.
        if (Value + levelOffset == __MAX_VALUE) {
            return levelOffset;
        }

        // Trait multipliers apply only on the first call, so carried-over xp is not multiplied
        // again.
        if (levelOffset == 0)
            offset *= GetXpTraitMultiplier(character);

        Xp = Mathf.Max(0, Xp + offset);
        float xpThresholdForLevel = GetXpThresholdForLevel(Value + levelOffset);
        // With a threshold of 10, xp of 8 plus 7 gives 15. The surplus 5 carries into the next
        // level's threshold, and at least 1 level is returned.
        if (Xp >= xpThresholdForLevel) {
            offset = Xp - xpThresholdForLevel;
            Xp = 0;
            levelOffset = AddToXp(character, offset, levelOffset + 1);
        }

        return levelOffset;
    }

    public int GainStandardXp(CharacterEntity character) {
        return AddToXp(character, DataLookup.__SKILL_XP_STANDARD);
    }

    //! Returns the xp traits multiplier.
    protected float GetXpTraitMultiplier(CharacterEntity character) {
        float result = 1f;
        // Skill and category traits stack multiplicatively; an Up and a Down trait of the same
        // kind both apply.
        if (character.HasTrait(Skill.name + "_Xp_Up")) {
            result *= DataLookup.__TRAITS_SKILLS_XP_POSITIVE_MULTIPLIER;
        }
        if (character.HasTrait(Skill.name + "_Xp_Down")) {
            result *= DataLookup.__TRAITS_SKILLS_XP_NEGATIVE_MULTIPLIER;
        }

        if (character.HasTrait(Skill._Category + "_Xp_Up")) {
            result *= DataLookup.__TRAITS_SKILLS_XP_POSITIVE_MULTIPLIER;
        }
        if (character.HasTrait(Skill._Category + "_Xp_Down")) {
            result *= DataLookup.__TRAITS_SKILLS_XP_NEGATIVE_MULTIPLIER;
        }

        return result;
    }
}

public class DataCharacterSkills : ScriptableObject {
    public List<DataCharacterSkill> Skills;
}
