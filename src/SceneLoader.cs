using UnityEngine;

/// <summary>
/// Loads a scene by name; the second form says whether it is added to the scenes already loaded.
/// </summary>
public static class SceneLoader
{
	public static void LoadScene(string sceneName) {
		LoadScene(sceneName, false);
	}

	public static void LoadScene(string sceneName, bool additive) {
		if(additive) {
			Application.LoadLevelAdditive(sceneName);
		}
		else {
			Application.LoadLevel(sceneName);
		}
	}
}
