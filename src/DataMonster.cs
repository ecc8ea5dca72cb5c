using UnityEngine;

/// <summary>
/// A monster met when exploring; its damage is rolled in a range.
/// </summary>
public class DataMonster
{
	public readonly Vector2	_DamageRange;

	public DataMonster(Vector2 damageRange)
	{
		_DamageRange = damageRange;
	}

	public float GetDamage()
	{
		return Random.Range(_DamageRange.x, _DamageRange.y);
	}
}
