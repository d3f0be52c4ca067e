// Stand-in for UnityEngine.Application (an Android player; Quit stops the loop, LoadLevel queues a scene load), RuntimePlatform and SceneManagement.SceneManager.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        internal static string persistentPath;

        /// <summary>
        /// This is Android here, whatever the host runs; Unity reports the platform it actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string persistentDataPath
        {
            get
            {
                // A folder under the system temp path, created if missing on each read, unlike
                // Unity's per-app location.
                if (persistentPath == null) persistentPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        public static string loadedLevelName { get { return World.loadedScene; } }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
            PlayerPrefs.Save();
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void LoadLevel(string name) { World.LoadScene(name, false); }
        public static void LoadLevelAdditive(string name) { World.LoadScene(name, true); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { World.LoadScene(sceneName, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { World.LoadScene(sceneName, mode == LoadSceneMode.Additive); }
    }
}
