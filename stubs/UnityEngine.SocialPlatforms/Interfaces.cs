// Stand-in for Unity's social API (UnityEngine.SocialPlatforms): the interfaces the scripts call through Social and PlayGamesPlatform.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also has LoadScores, CreateLeaderboard and more; this one has these
    /// four only.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }
}
