// Stand-in for UnityEngine.Social: forwards to the active platform, which is not signed in unless a test signs in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static bool standInSignedIn;
        private static ISocialPlatform active;

        /// <summary>
        /// For tests: true lets Authenticate succeed, after which reports answer true; false signs the player out.
        /// Not part of Unity's API.
        /// </summary>
        public static bool StandInSignedIn
        {
            get { return standInSignedIn; }
            set
            {
                standInSignedIn = value;
                if (!value)
                    StandInLocalUser.Player.signedIn = false;
            }
        }

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null)
                    active = new LocalPlatformStandIn();
                return active;
            }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
