using UnityEngine;

/// <summary>
/// The scene registry: what the player's build settings listed. The desktop build starts in the
/// main menu (it holds the Steam check); the Android build starts in AndroidBoot.
/// </summary>
public static class GameScenes
{
	public const string FirstScene = "MainMenu";

	public static void Register()
	{
		Engine.RegisterScene("AndroidBoot", AndroidBootScene.Build);
		Engine.RegisterScene("Splashscreens", SplashscreensScene.Build);
		Engine.RegisterScene("MainMenu", MainMenuScene.Build);
		Engine.RegisterScene("LoadingScreen", LoadingScreenScene.Build);
		Engine.RegisterScene("Intro", IntroScene.Build);
		Engine.RegisterScene("Outro", OutroScene.Build);
		Engine.RegisterScene("Credits", CreditsScene.Build);
		Engine.RegisterScene("Game", GameScene.Build);
		MainMenuScene.RegisterPrefabs();
		GameScene.RegisterPrefabs();
	}

	#region Builder helpers
	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>A label; with a key, UILocalize puts the key's text on it.</summary>
	internal static UILabel Label(GameObject parent, string name, string key = null)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		if (key != null)
		{
			label.gameObject.AddComponent<UILocalize>().key = key;
		}
		return label;
	}

	/// <summary>A button calling target.method on click, with a localized caption "Lbl" when a key is given.</summary>
	internal static UIButton Button(GameObject parent, string name, string key, MonoBehaviour target, string method)
	{
		UIButton btn = Child(parent, name).AddComponent<UIButton>();
		btn.onClick.Add(new EventDelegate(target, method));
		if (key != null)
		{
			Label(btn.gameObject, "Lbl", key);
		}
		return btn;
	}
	#endregion
}
