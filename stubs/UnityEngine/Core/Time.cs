// Stand-in for UnityEngine.Time: a fixed frame step (EngineLoop.FrameStep) scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        static float timeValue, deltaValue, unscaledTimeValue;
        static int frames;
        internal static float levelLoadTime, fixedAccumulator;
        internal static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaValue; } }
        public static float time { get { return timeValue; } }
        /// <summary>
        /// Unity reads the real clock here; this stub only sums the frame steps, unaffected by
        /// timeScale.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTimeValue; } }
        public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
        public static int frameCount { get { return frames; } }

        internal static void BeginFrame(float step)
        {
            frames++;
            unscaledTimeValue += step;
            deltaValue = step * timeScale;
            timeValue += deltaValue;
        }

        internal static void Reset()
        {
            timeValue = deltaValue = unscaledTimeValue = levelLoadTime = fixedAccumulator = 0f;
            frames = 0;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
