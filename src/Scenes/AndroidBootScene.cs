using UnityEngine;

/// <summary>
/// The Android build's first scene: storage permission, then the expansion file check, which loads
/// Splashscreens. The default language is forced here (on desktop the Steam check picks it).
/// </summary>
public static class AndroidBootScene
{
	public static void Build()
	{
		GameObject boot = new GameObject("Boot");
		boot.AddComponent<ForceDefaultLanguage>();
		PermissionChecker checker = boot.AddComponent<PermissionChecker>();
		GameObject explanation = GameScenes.Label(boot, "PermissionExplanation", "PermissionExplanation").gameObject;
		GameScenes.Button(explanation, "OkBtn", "Ok", checker, "HideExplanation");
		checker.Set("_explanationGo", explanation).Set("_checkObb", boot.AddComponent<CheckIfObbFileExists>());
	}
}
