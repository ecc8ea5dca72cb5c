using UnityEngine;
using System.Collections.Generic;
using System.Xml.Schema;

/// <summary>
/// Static class that handles Data regarding all the game tutos. 
/// </summary>
public static partial class DataLookup
{
	/// <summary>
	/// Lists every tuto id that may be shown. The getters below refuse any id not in this list, so
	/// a new tuto needs an entry here as well as its localization keys.
	/// </summary>
	private readonly static List<string> _tutos = new List<string>()
	{
		"TUTO_PLANE",
		"TUTO_LIBRARY",
		"TUTO_EXPLORATION",
		"TUTO_NEXT",
		"TUTO_CRAFT",
		"TUTO_WORKSHOP",
		"TUTO_NEW_CRAFT",
		"TUTO_WATER",
		"TUTO_FIRECAMP",
		"TUTO_ITEMS",
		"TUTO_MAP",
		"TUTO_NIGHT",
		"TUTO_FOOD",
		"TUTO_FIRE_INTENSITY",

		"Q001"
	};



	/// <summary>
	/// Determines whether this instance exits.
	/// </summary>
	/// <returns><c>true</c> if this instance exits; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public static bool TutoExist(string id)
	{
		// Contains is a linear scan, which stays cheap for a list this short. A null or empty id
		// returns false before the scan runs.
		return !string.IsNullOrEmpty(id) && _tutos.Contains(id);
	}

	/// <summary>
	/// Gets the title of the tuto.
	/// </summary>
	/// <returns>The tuto title.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetTutoTitle(string id)
	{
		// An unknown id returns a fixed marker string instead of an empty lookup, which makes a
		// missing entry visible on screen. The same guard appears in the two getters below.
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}

		// The key is the prefix followed by the id, so "TUTO_MAP" reads "Tuto_Title_TUTO_MAP".
		return Localization.Get("Tuto_Title_" + id);
	}

	/// <summary>
	/// Gets the tuto description.
	/// </summary>
	/// <returns>The tuto desc.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetTutoDesc(string id)
	{
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}

		return Localization.Get("Tuto_Desc_" + id);
	}

	/// <summary>
	/// Gets the tuto important part.
	/// </summary>
	/// <returns>The tuto important.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetTutoImportant(string id)
	{
		if (!TutoExist(id))
		{
			return "404_TUTO_NOT_FOUND";
		}

		return Localization.Get("Tuto_Important_" + id);
	}
}
