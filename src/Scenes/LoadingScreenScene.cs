using UnityEngine;

/// <summary>Loads the scene named by the "SceneToLoad" player pref (MainMenu when unset).</summary>
public static class LoadingScreenScene
{
	public static void Build()
	{
		LoadingScreenLogic logic = new GameObject("LoadingScreenLogic").AddComponent<LoadingScreenLogic>();
		logic.Set("_loadingLbl", GameScenes.Label(logic.gameObject, "LoadingLbl", "Loading_caps"));
	}
}
