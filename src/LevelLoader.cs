using UnityEngine;

/// <summary>
/// Only one loading screen exists at a time; a new load replaces the current one.
/// </summary>
internal static class LevelLoader {
	
	public static GameObject loadingScreen;
    // Shows a fresh loading screen and loads the level behind it.
    public static void LoadLevel (string levelName){
        
        
		if (loadingScreen != null) {
			Object.Destroy(loadingScreen);
		}
			
		loadingScreen = Object.Instantiate(Resources.Load("LoadingScreen")) as GameObject;			
		// Kept across the scene change so it can fade out after the new level arrives.
		Object.DontDestroyOnLoad(loadingScreen);
		loadingScreen.GetComponentInChildren<LoadingScreenManager> ().Load(levelName);
    }
}
