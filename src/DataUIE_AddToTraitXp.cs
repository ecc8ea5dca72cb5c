/*
 * Picks one random character among the targets that can still unlock traits and adds trait XP to
 * that character alone. The value is computed from the chosen character only, so the other
 * targets' skills do not affect it. The effect fails on a null list or when no target is eligible.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of adding XP to a random trait in character(s) that don't currently have a specific state

public class DataUIE_AddToTraitXp : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_AddToTraitXp(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
        bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors",
        bool addInjuryIfInjured = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, false)
    {
        _bonusType = E_BonusType.TowardsPositive;
    }
    public DataUIE_AddToTraitXp(Vector2 valueRange) : this(valueRange, null, null) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }
        List<CharacterEntity> eligibleCharacters = CharacterEntity.GetCharactersFromListThatCanUnlockTraits(targets);
        if (eligibleCharacters == null || eligibleCharacters.Count == 0) { return false; }
        // The integer overload of Random.Range excludes its upper bound, so the index always falls
        // in 0 to Count - 1.
        CharacterEntity chosenCharacter = eligibleCharacters[Random.Range(0, eligibleCharacters.Count)];
        // A one-element list makes GetValue compute bonuses from the chosen character only.
        CActionEffect.AddToCharacterTraitXp(chosenCharacter, GetValue(new List<CharacterEntity>() { chosenCharacter }));
        return true;
    }
    #endregion
}
