// Stand-in for Unity Ads (UnityEngine.Advertisements): initialises, but no ad is ever ready and a show reports Failed,
// unless a test sets Advertisement.StandInReady and Advertisement.StandInResult.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>For tests: whether an ad is ready (IsReady). Not part of Unity Ads.</summary>
        public static bool StandInReady;
        /// <summary>For tests: what a show reports when an ad is ready. Not part of Unity Ads.</summary>
        public static ShowResult StandInResult = ShowResult.Failed;

        private static bool initialized;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get { return initialized; } }
        // An ad is reported at once, so none is ever showing.
        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return StandInReady;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = StandInReady ? StandInResult : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
