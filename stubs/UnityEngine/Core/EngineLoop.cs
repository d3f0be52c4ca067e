// The stand-in's own driver, not Unity API: runs frames, loads scenes through the host's SceneStarter, and resets the world between tests.
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float DefaultFrameStep = 1f / 60f;

        // Seconds of unscaled time one frame lasts; Time.deltaTime is this times Time.timeScale.
        public static float FrameStep = DefaultFrameStep;

        // Called with the scene name once a load has destroyed the objects not kept by DontDestroyOnLoad (additive loads destroy nothing).
        public static Action<string> SceneStarter;

        public static bool QuitRequested { get; internal set; }

        public static string LoadedScene { get { return World.loadedScene; } }

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentPath = value; PlayerPrefs.ResetMemory(); }
        }

        // One frame: FixedUpdate steps, Update, coroutines and invokes, LateUpdate, then the end of the frame
        // (WaitForEndOfFrame, destroys, pending scene loads).
        public static void Frame() { World.Frame(); }

        // Runs frames until the count is reached or Application.Quit is called; returns the frames run.
        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !QuitRequested)
            {
                World.Frame();
                n++;
            }
            return n;
        }

        // Clears the world, time, the PlayerPrefs in memory (they are read again from the file), the quit flag and the registries.
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            PlayerPrefs.ResetMemory();
            Resources.Reset();
            LayerMask.Reset();
            Input.ResetState();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            AudioListener.volume = 1f;
            QuitRequested = false;
            FrameStep = DefaultFrameStep;
        }
    }
}
