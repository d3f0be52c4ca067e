// Stand-in for Unity's social API (UnityEngine.SocialPlatforms): the player is not signed in, so reports answer false
// and loads answer empty arrays. A test signs in with Social.StandInSignedIn = true and then Authenticate.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The one local player every stand-in platform shares. Not part of Unity's API.
    /// </summary>
    internal class StandInLocalUser : ILocalUser
    {
        internal static readonly StandInLocalUser Player = new StandInLocalUser();

        internal bool signedIn;

        public string id { get { return authenticated ? "0" : string.Empty; } }

        public bool authenticated { get { return signedIn && Social.StandInSignedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = Social.StandInSignedIn;
            if (callback != null)
                callback(signedIn);
        }
    }

    /// <summary>
    /// What every stand-in platform answers; nobody holds achievements or scores. Not part of Unity's API.
    /// </summary>
    internal static class StandInPlatform
    {
        internal static void Report(Action<bool> callback)
        {
            if (callback != null)
                callback(StandInLocalUser.Player.authenticated);
        }

        internal static void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null)
                callback(new IAchievement[0]);
        }

        internal static void LoadScores(Action<IScore[]> callback)
        {
            if (callback != null)
                callback(new IScore[0]);
        }
    }

    /// <summary>
    /// The platform Social starts with, before PlayGamesPlatform.Activate. Not part of Unity's API.
    /// </summary>
    internal class LocalPlatformStandIn : ISocialPlatform
    {
        public ILocalUser localUser { get { return StandInLocalUser.Player; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            StandInPlatform.Report(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            StandInPlatform.Report(callback);
        }

        // Nothing is drawn.
        public void ShowAchievementsUI()
        {
        }
    }
}
