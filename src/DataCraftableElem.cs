/// <summary>
/// One entry of the workshop: researched at the library in array order (entry i is the research
/// tier i), then crafted from its materials.
/// </summary>
public class DataCraftableElem
{
	/// <summary>
	/// The recipe list's names for the target types.
	/// </summary>
	public static class E_DataCraftableElemType
	{
		public const E_CraftTargetType BLUEPRINT	= E_CraftTargetType.Flag;
	}

	public readonly string					_Id;
	public readonly E_CraftTargetType		_Type;
	public readonly string					_TargetId;
	public readonly float					_ResearchDifficulty;
	public readonly float					_CraftDifficulty;
	public readonly DataInventoryEntry[]	_CraftMaterials;
	public readonly string					_SpriteName;

	public DataCraftableElem(string id, E_CraftTargetType type, string targetId, float researchDifficulty, float craftDifficulty, params DataInventoryEntry[] craftMaterials)
	{
		_Id = id;
		_Type = type;
		_TargetId = targetId;
		_ResearchDifficulty = researchDifficulty;
		_CraftDifficulty = craftDifficulty;
		_CraftMaterials = craftMaterials;
		_SpriteName = id;
	}

	public string _Name			{ get { return Localization.Get(Constants.__CRAFTABLE_ELEM_NAME_PREFIX + _Id); } }
	public string _ResearchDesc	{ get { return Localization.Get(Constants.__CRAFTABLE_ELEM_RESEARCHDESC_PREFIX + _Id); } }
}
