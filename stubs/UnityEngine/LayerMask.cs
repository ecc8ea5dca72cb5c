// Stand-in for the Unity engine (UnityEngine.LayerMask): layer bit mask with the project's fixed layer table.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers (0-7), then the project's user layers (from 8).
		static readonly string[] _names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Entity", "SelectedEntity", "Mask", "MaskBlocker", "MaskFull", "CampSlots", "CampBG",
		};

		int _mask;
		public int value { get => _mask; set => _mask = value; }

		public static implicit operator int(LayerMask m) => m._mask;
		public static implicit operator LayerMask(int i) => new LayerMask { _mask = i };

		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			return System.Array.IndexOf(_names, name);
		}
	}
}
