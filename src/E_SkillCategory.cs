// The names build trait ids ("<Category>_Xp_Up"), so they match the trait data.
public enum E_SkillCategory
{
	Physical,
	Mental,
	Utility,
	Food,
	Combat
}
