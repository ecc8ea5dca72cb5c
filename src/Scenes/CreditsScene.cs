using UnityEngine;

/// <summary>
/// The credits: the roll animation ends in CreditsAnim.Finish, which leaves for the main menu;
/// Escape skips when coming from the menu. The ending art shows only once the game is complete.
/// </summary>
public static class CreditsScene
{
	const float __ROLL_LENGTH = 3f;

	public static void Build()
	{
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = true;

		CreditsLogic logic = new GameObject("CreditsLogic").AddComponent<CreditsLogic>();
		logic._cameraAspectRatioToCheck = cam;
		GameObject[] endingArt = { EndingArt(logic.gameObject, "EndingArtLeft"), EndingArt(logic.gameObject, "EndingArtRight") };
		logic.Set("_escapeToSkipLbl", GameScenes.Label(logic.gameObject, "EscapeToSkipLbl", "EscapeToSkip"))
			.Set("_toDisableIfNotFinished", endingArt)
			.Set("_nextLevelId", "MainMenu");

		CreditsAnim roll = GameScenes.Child(logic.gameObject, "CreditsRoll").AddComponent<CreditsAnim>();
		roll.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
			.AddState("Roll", __ROLL_LENGTH, "Finish")
			.AddTransition(null, "Play", "Roll");
	}

	static GameObject EndingArt(GameObject parent, string name)
	{
		GameObject go = GameScenes.Child(parent, name);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		return go;
	}
}
