/*
 * Raises the camp fire's intensity by a rounded amount. This only happens when the fire camp
 * entity exists, its game object is active and its intensity is nonzero. Otherwise the effect logs
 * an error and fails.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of adding to the fire's intensity

public class DataUIE_AddToFireIntensity : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_AddToFireIntensity(Vector2 valueRange) : base(valueRange, null, null)
    {
        _bonusType = E_BonusType.None;
    }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        FireCampEntity campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity") as FireCampEntity;
        if (campEntity == null || !campEntity.gameObject.activeSelf || campEntity.Intensity == 0)
        {
            TPDebug.LogError("DataUIE_AddToFireIntensity => fire not found or unlit. Aborting...");
            return false;
        }

        // Mathf.RoundToInt rounds halves to the even integer, so 2.5 adds 2 and 3.5 adds 4.
        CActionEffect.AddToEntityIntensity(campEntity, Mathf.RoundToInt(GetValue(targets)));
        return true;
    }
    #endregion

    #region Estimation
    /// <summary>
    /// Returns the configured range as is, with no bonus multiplier applied and no dependence on
    /// the targets.
    /// </summary>
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        return _valueRange;
    }
    #endregion
}
