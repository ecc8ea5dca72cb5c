using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Android only: waits for the main expansion file before loading the first scene.
/// </summary>
public class CheckIfObbFileExists : MonoBehaviour {
	
	protected string expPath;
	protected bool downloadStarted = false;

	// The level that will be loaded once the obb check is OK.
	protected string LevelToLoad = "Splashscreens";
	
	private void Start()
	{

	}

	public void CheckObbFile()
	{
		if (!GooglePlayDownloader.RunningOnAndroid())
		{
			AddDebug("Use GooglePlayDownloader only on Android device!");
			return;
		}
		
		// Set the EXPANSION_PATH for the rest of the script.  
		// This path will be relative based upon internal or external storage.
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		AddDebug("expPath: "+expPath);
		// With no external storage path the coroutine keeps polling; GetMainOBBPath is then called
		// with a null path.
		if (expPath == null)
		{
			AddDebug("External storage is not available!");
			// Required if no usable external memory is available
			StartCoroutine(loadLevel());
		}
		else
		{
			string mainOBB = GooglePlayDownloader.GetMainOBBPath(expPath);
			string patchOBB = GooglePlayDownloader.GetPatchOBBPath(expPath);
			AddDebug("Main = ..."+(mainOBB == null?" NOT AVAILABLE":mainOBB.Substring(expPath.Length)));
			AddDebug("Patch = ..."+(patchOBB == null?" NOT AVAILABLE":patchOBB.Substring(expPath.Length)));
			// Starts a fetch when either the main or patch file is missing; the scene loads once
			// the main file is there.
			if (mainOBB == null || patchOBB == null)
			{
				GooglePlayDownloader.FetchOBB();
			}
			StartCoroutine(loadLevel());
		}
	}

	protected IEnumerator loadLevel()
	{
		string mainPath = null;
		// Polls every half second with no limit until the main file is found.
		while (mainPath == null)
		{
			// Wait for a half second (or some other time value) and check again to see if the file exists
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		}
		if (!downloadStarted)
		{
			downloadStarted = true;
			string uri = "file://"+mainPath;
			// Version 0 with the cache loads the local file through WWW as a read check before
			// loading the scene.
			WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
			
			yield return www;
			AddDebug("File correctly downloaded");
			if (!string.IsNullOrEmpty(www.error))
			{
				AddDebug("error ?" + www.error);
			}
			
			AddDebug("LevelToLoad: "+LevelToLoad);
			// Check for errors
			if (www.error == null)
			{
				Application.LoadLevel(LevelToLoad);
			}
			else
			{
				AddDebug("Download failed, error: "+www.error);
			}
		}
		else
		{
			Application.LoadLevel(LevelToLoad);
		}
	}

	protected void AddDebug(string msg)
	{
		Debug.Log(msg);
	}
}
