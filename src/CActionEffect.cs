using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static effects that data driven actions call; most forward to singletons.
/// </summary>
public class CActionEffect {
    public CActionEffect() {}

    //! Activates or hides the given entity in the current room.
    public static void ActivateEntity(Entity target, bool activate) {
        target.gameObject.SetActive(activate);
    }

    //! Explores the given room until explorationValue.
    public static void ExploreRoom(Room target, float explorationValue) {
        target.ExploredValue = explorationValue;
    }

    //! Adds an offset value to the room ExplorationValue.
    public static void AddToRoomExploration(Room target, float offset) {
        target.ExploredValue += offset;
    }

    public static void OpenInventory() {
        TPSingleton<Logic>.Get().InventoryPopup.Display();
    }

    public static void OpenMap(bool explorationMode) {
        TPSingleton<Logic>.Get().Map.Display(explorationMode);
    }

    public static void OpenWaterSuppliesPopup() {
        TPSingleton<Logic>.Get().WaterSuppliesPopup.Display();
    }

    public static void OpenFireIntensityPopup() {
        TPSingleton<Logic>.Get().FireCampPopup.Display();
    }

    public static void CA_OpenCampEntityConditionPopup(string campEntityId) {
        TPSingleton<Logic>.Get().CampEntityConditionPopup.Display(campEntityId);
    }

    public static void OpenCharacterSheet(CharacterEntity character) {
        TPSingleton<Logic>.Get().CharacterSheetPopup.Display(character, false);
    }

    //! Adds a certain number of item to the player's inventory.
    public static void GiveItem(string itemId, int quantity) {
        TPSingleton<Inventory>.Get().AddItem(itemId, quantity);
    }

    //! Transforms x items of the given ids into x items of the target type. 
    public static void TransformItems(List<string> sourceItemIds, string targetItemId, int quantity) {
        // Takes from the source items in list order until quantity is reached; the target gets
        // only what was actually taken.
        int transformedQuantity = 0;

        for (int i = 0; i < sourceItemIds.Count && transformedQuantity < quantity; i++) {
            // Clamped to what is left to convert and what is held, e.g. 5 wanted with 3 held takes
            // 3, leaving 2 for the next source.
            int currentTransformedQuantity = Mathf.Clamp(quantity - transformedQuantity, 0, TPSingleton<Inventory>.Get().GetItemQuantity(sourceItemIds[i]));
            if (currentTransformedQuantity == 0)
                continue;

            TPSingleton<Inventory>.Get().AddItem(sourceItemIds[i], -currentTransformedQuantity);
            transformedQuantity += currentTransformedQuantity;
        }

        if (transformedQuantity > 0) {
            TPSingleton<Inventory>.Get().AddItem(targetItemId, transformedQuantity);
        }
    }

    public static void GiveWaterSupplies(int quantity) {
        TPSingleton<WaterSupplies>.Get().Value += quantity;
    }

    public static void SetFlag(string flagId, bool val) {
        GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(flagId);
        if (flag != null) {
            flag.value = val;
        }
    }

    public static void AddToResearch(float offset) {
        // Research and crafting receive the new absolute value, so the offset is added to the
        // current one here.
        TPSingleton<Crafting>.Get().Research(TPSingleton<Crafting>.Get()._CurrentResearchValue + offset);
    }

    public static void AddToRadio() {
        TPSingleton<Crafting>.Get().UseRadio();
    }

    public static void AddToCraft(int index, float offset) {
        TPSingleton<Crafting>.Get().Craft(index, TPSingleton<Crafting>.Get()._CraftingValues[index] + offset);
    }

    //! Adds a certain value to a target's character state.
    public static void AddToCharacterState(CharacterEntity target, string characterStateId, float valueOffset, bool dontWriteInLog = false) {
        target.AddToStateValueFromId(characterStateId, valueOffset, dontWriteInLog);
    }

    //! Adds a certain value to a target's character skill.
    public static void AddToCharacterSkill(CharacterEntity target, string characterSkillId, float valueOffset) {
        target.AddToSkillValue(characterSkillId, valueOffset);
    }

    //! Adds a certain value to a target's character opinion.
    public static void AddToCharacterOpinion(CharacterEntity target, string otherCharacterId, float valueOffset) {
        target.AddToOpinionValue(otherCharacterId, valueOffset);
    }

    //! Runs a skill check on the targets and applies the success or fail effects.
    public static void CommonSkillCheckWithEffects(List<CharacterEntity> targets, string characterSkillId, Constants.CharacterTargetsDelegate onSuccess, Constants.CharacterTargetsDelegate onFail) {
        CharacterEntity.CommonSkillCheckWithEffects(targets, characterSkillId, onSuccess, onFail);
    }

    //! Adds a certain value to a target's intensity.
    public static void AddToEntityIntensity(Entity entity, float intensityOffset) {
        // SendMessage with DontRequireReceiver does nothing if no component handles AddIntensity.
        entity.SendMessage("AddIntensity", intensityOffset, SendMessageOptions.DontRequireReceiver);
    }

    //! Adds a certain value to a target's condition.
    public static void AddToEntityCondition(CampEntity entity, float conditionOffset) {
        entity.SendMessage("AddToCondition", conditionOffset, SendMessageOptions.DontRequireReceiver);
    }

    //! Executes the given effects list on the given target(s).
    public static bool ApplyEffectsList(List<CharacterEntity> targets, string effectsListId) {
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(effectsListId);
        if (effectsList == null) {
            TPDebug.LogError(string.Format("No effects found for effectsList with id \"{0}\". Aborting...", effectsListId));
            return false;
        }
        return effectsList.Execute(targets);
    }

    //! Gives and executes an item's effect list. 
    //!  \note Don't use this for generic effects list: there is no way to increase the nb of uses of a derelict camp entity with this.
    //!  \see GiveExtraUseCondition 
    public static void UseItem(CharacterEntity target, string itemId) {
        if (target == null) {
            TPDebug.LogError(string.Format("Target is null. Aborting..."));
            return;
        }

        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(itemId);
        if (effectsList == null) {
            TPDebug.LogError(string.Format("No effects found for item {0}. Aborting...", itemId));
            return;
        }

        // One item is consumed before its effects run, even if the effects then fail.
        GiveItem(itemId, -1);
        effectsList.Execute(new List<CharacterEntity>{target});
    }

    public static void EquipItem(CharacterEntity target, string itemId) {
        Debug.Log("YOUPLA Item equipped!");
    }

    //! Adds a certain value to a target's trait experience. 
    public static void AddToCharacterTraitXp(CharacterEntity target, float offset) {
        target.AddToTraitXp(offset);
    }

    public static void KillEntityInCurrentRoom(string entityId) {
        Entity entityToKill = TPSingleton<Logic>.Get().CurrentRoom.GetEntity(entityId);
        if (entityToKill != null) {
            entityToKill.Kill();
        }
    }

    public static void BeDrunk(float duration, bool dontWait = false) {
        TPSingleton<ParallaxScrollingCam>.Get().BeDrunk(duration, dontWait);
        TPSingleton<EffectsLog>.Get().AddEmptyLine();
        TPSingleton<EffectsLog>.Get().AddEntry(Localization.Get("LOG_Drunk"));
    }

    public static void SendCharacterToCampEntity(CharacterEntity character, string targetEntityId) {
        if (character == null)
            return;

        character.SendToCampEntity(targetEntityId);
        
        // Slots are only refreshed while the drag and drop tablet shows them.
        if (TPSingleton<CharacterDragAndDropTablet>.Get() != null && TPSingleton<CharacterDragAndDropTablet>.Get()._slotDisplayed) {
            TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlots(true, true);
        }
    }

    //! Force a character to travel to a camp entity at the given camp entity, at the given index.
    public static void SendCharacterToCampEntity(CharacterEntity character, string targetEntityId, int slotIndex) {
        // An index of -1 means no slot, so nothing is sent.
        if (character == null || slotIndex == -1)
            return;

        character.SendToCampEntity(targetEntityId, slotIndex);
    }
}
