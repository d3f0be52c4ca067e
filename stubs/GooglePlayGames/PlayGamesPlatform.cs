// Stand-in for the Google Play Games plugin's PlayGamesPlatform: not signed in, so reports answer false and loads
// answer empty arrays, unless a test signs in (Social.StandInSignedIn, then Authenticate).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        // Makes Play Games the platform behind Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return StandInLocalUser.Player; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            StandInPlatform.Report(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StandInPlatform.Report(callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            StandInPlatform.LoadAchievements(callback);
        }

        public void LoadScores(string leaderboardId, Action<IScore[]> callback)
        {
            StandInPlatform.LoadScores(callback);
        }

        // Nothing is drawn.
        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
        }
    }
}
