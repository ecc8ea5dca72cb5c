// The start: plays the Unity player's part for the game's scenes. It loads the first scene, runs
// frames with simulated time and turns typed commands (one per line) into key presses and NGUI
// events: key <KeyCode>, click <path>, hover <path>, drag <from> <to>, wait <seconds>, screen, quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	const float __SETTLE_TIME = 0.5f;
	const float __BOOT_TIME = 5f;

	public static int Main(string[] args)
	{
		Boot(args.FirstOrDefault(a => !a.StartsWith("--")), args.Contains("--expo"));
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Execute(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>Loads the first scene (or the one named), with the expo build's DemoManager when asked, and runs the boot frames.</summary>
	public static void Boot(string scene = null, bool expo = false)
	{
		GameScenes.Register();
		if (expo)
		{
			new GameObject("DemoManager").AddComponent<DemoManager>();
		}
		Engine.LoadScene(scene ?? GameScenes.FirstScene);
		Engine.Run(__BOOT_TIME);
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		switch (words[0])
		{
		case "key":
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			break;
		case "click":
			UICamera.Click(Shown(words[1]));
			break;
		case "hover":
			UICamera.Hover(Shown(words[1]));
			break;
		case "drag":
			UICamera.Drag(Shown(words[1]), () => Shown(words[2]));
			break;
		case "wait":
			Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			return true;
		case "screen":
			Console.Write(Screen());
			return true;
		case "quit":
			return false;
		default:
			Console.WriteLine("! unknown command: " + words[0]);
			return true;
		}
		Engine.Run(__SETTLE_TIME);
		return true;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// An object by its hierarchy path, or by the end of it when that is unique; "path#n" takes the
	/// n-th of several (from 1).
	/// </summary>
	public static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#');
		int nth = hash > 0 ? int.Parse(path.Substring(hash + 1)) : 0;
		path = hash > 0 ? path.Substring(0, hash) : path;
		List<GameObject> all = Engine.AllObjects().Where(go => go.activeInHierarchy).ToList();
		List<GameObject> found = all.Where(go => PathOf(go.transform) == path).ToList();
		if (found.Count == 0)
		{
			found = all.Where(go => ("/" + PathOf(go.transform)).EndsWith("/" + path)).ToList();
		}
		if (found.Count == 0 || (nth == 0 && found.Count > 1) || nth > found.Count)
		{
			throw new ArgumentException(found.Count == 0 ? "no object " + path : found.Count + " objects match " + path + ": add #n");
		}
		return found[Math.Max(nth, 1) - 1];
	}

	/// <summary>An object the player sees, as Find: active and not in a hidden popup (popups hide by shrinking, still active).</summary>
	static GameObject Shown(string path)
	{
		GameObject go = Find(path);
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponents<Component>().Any(c => PopupVisible(c) == false))
			{
				throw new ArgumentException("no object " + path);
			}
		}
		return go;
	}

	/// <summary>Whether a popup (a *Popup component with a Visible flag) is shown; null for other components.</summary>
	static bool? PopupVisible(Component c)
	{
		System.Reflection.PropertyInfo visible = c.GetType().GetProperty("Visible");
		return c.GetType().Name.EndsWith("Popup") && visible != null && visible.PropertyType == typeof(bool) ? (bool)visible.GetValue(c) : (bool?)null;
	}

	/// <summary>The scene name, the popups shown and the text of every visible label, in path order.</summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("[scene] " + Engine.CurrentScene + "\n");
		List<GameObject> shown = Engine.AllObjects().Where(go => go.activeInHierarchy).OrderBy(go => PathOf(go.transform), StringComparer.Ordinal).ToList();
		foreach (Component c in shown.SelectMany(go => go.GetComponents<Component>()))
		{
			if (PopupVisible(c) == true)
			{
				screen.Append("[popup] " + PathOf(c.transform) + "\n");
			}
		}
		foreach (UILabel label in shown.SelectMany(go => go.GetComponents<UILabel>()).Where(l => l.enabled && l.finalAlpha > 0f && !string.IsNullOrEmpty(l.text)))
		{
			screen.Append(PathOf(label.transform) + ": " + label.text.Replace("\n", " ") + "\n");
		}
		return screen.ToString();
	}
}
