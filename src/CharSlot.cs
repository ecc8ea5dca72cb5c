using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HUD slot showing one character's portrait and name; a click focuses that character. Non-nullable
/// slots always show the character whose index (registration order) matches theirs.
/// </summary>
public class CharSlot : TPBehavior
{
    protected static List<CharSlot> __slots = new List<CharSlot>();

    [SerializeField]
    protected int _index;
    [SerializeField]
    protected bool _isNonNullable = true;
    [SerializeField]
    protected UISprite _portraitSprt;
    [SerializeField]
    protected UILabel _nameLbl;

    public CharacterEntity Character { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        __slots.Add(this);
        // Characters created before this slot are picked up here.
        if (_isNonNullable && CharacterEntity.__Characters != null && _index < CharacterEntity.__Characters.Count)
            Assign(CharacterEntity.__Characters[_index]);
    }

    protected void OnDestroy()
    {
        __slots.Remove(this);
    }

    public static void AssignCharacterToNonNullableSlots(CharacterEntity character, int index)
    {
        for (int i = 0; i < __slots.Count; i++)
        {
            if (__slots[i]._isNonNullable && __slots[i]._index == index)
                __slots[i].Assign(character);
        }
    }

    public void Assign(CharacterEntity character)
    {
        Character = character;
        if (_portraitSprt != null)
            _portraitSprt.spriteName = character != null ? character._Portrait : string.Empty;
        if (_nameLbl != null)
            _nameLbl.text = character != null ? character._Name : string.Empty;
    }

    private void OnClick()
    {
        if (Character != null)
            CharacterEntity.FocusCharacter(CharacterEntity.__Characters.IndexOf(Character));
    }
}
