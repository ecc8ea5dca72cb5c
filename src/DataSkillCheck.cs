using UnityEngine;

/// <summary>
/// A check of a character's skill against a difficulty. The difficulty is placed between its
/// boundaries (0 to 100 by default) as a 0..100 difficulty; the odds are 50% when the skill
/// value equals it, one point more per point of skill above it.
/// </summary>
public class DataSkillCheck
{
	public readonly string	_SkillId;
	public readonly float	_Difficulty;
	protected readonly Vector2 _difficultyBoundaries;

	public DataSkillCheck(string skillId, float difficulty) : this(skillId, difficulty, new Vector2(0f, 100f)) { }

	public DataSkillCheck(string skillId, float difficulty, Vector2 difficultyBoundaries)
	{
		_SkillId = skillId;
		_Difficulty = difficulty;
		_difficultyBoundaries = difficultyBoundaries;
	}

	/// <summary>
	/// Success odds in percent (0 to 100, rounded).
	/// </summary>
	public float GetSuccessOdds(CharacterEntity actor)
	{
		float difficulty = Mathf.Clamp01((_Difficulty - _difficultyBoundaries.x) / (_difficultyBoundaries.y - _difficultyBoundaries.x)) * 100f;
		return Mathf.Round(Mathf.Clamp(50f + actor.GetSkillModifiedValue(_SkillId) - difficulty, 0f, 100f));
	}

	public bool SkillCheck(CharacterEntity actor)
	{
		return Random.value * 100f < GetSuccessOdds(actor);
	}
}
