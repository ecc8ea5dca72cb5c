/*
 * Spends a computed amount of exploration across rooms. It starts with the room currently being
 * explored, or a random explorable room if there is none, and carries any leftover into further
 * randomly picked rooms. This continues until the amount is used up or no room is returned. Each
 * room that receives progress is first made the Logic singleton's CurrentlyExploredRoom. While the
 * quest "TUTO_NEXT" is active, the first room is completed outright.
 */
using System.Collections.Generic;
using UnityEngine;

// The effect of adding exploration progress to the currently explored (or next explorable) room

public class DataUIE_AddToExploration : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_AddToExploration(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
        bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors",
        bool addInjuryIfInjured = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, false)
    {
        _bonusType = E_BonusType.TowardsPositive;
    }
    public DataUIE_AddToExploration(Vector2 valueRange) : this(valueRange, null, null) { }
    #endregion

    #region Action
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }

        Room explorableRoom = TPSingleton<Logic>.Get().CurrentlyExploredRoom;
        if (explorableRoom == null)
        {
            // With no room in progress, a random explorable room is used instead; if none exists,
            // the effect fails without changing anything.
            explorableRoom = TPSingleton<LevelData>.Get().GetRandomExplorableRoom(true);
            if (explorableRoom == null) { return false; }
        }
        float exploration = GetValue(targets);
        do
        {
            // Set before adding progress, so the room being filled is always the current one.
            TPSingleton<Logic>.Get().CurrentlyExploredRoom = explorableRoom;
            if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_NEXT")
            {
                // Gives the room its full needed value whatever amount was rolled, then stops
                // after this single room.
                CActionEffect.AddToRoomExploration(explorableRoom, explorableRoom._ExplorationNeededValue);
                break;
            }
            // Spends only what the room still needs, capped by what is left. For example, need 10,
            // explored 7 and exploration 5 give used 3 and leave 2 for the next room. The floor of
            // 0 keeps an already full room from receiving negative progress.
            float used = Mathf.Clamp(explorableRoom._ExplorationNeededValue - explorableRoom.ExploredValue, 0f, exploration);
            CActionEffect.AddToRoomExploration(explorableRoom, used);
            exploration -= used;
            if (exploration <= 0f) { break; }
            // A null room ends the loop; any leftover amount is dropped, and the effect still
            // returns true.
            explorableRoom = TPSingleton<LevelData>.Get().GetRandomExplorableRoom(true);
        }
        while (explorableRoom != null);

        return true;
    }
    #endregion
}
