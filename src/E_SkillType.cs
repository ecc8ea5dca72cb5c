// Learnable skills start with a random offset.
public enum E_SkillType
{
	Innate,
	Learnable
}
