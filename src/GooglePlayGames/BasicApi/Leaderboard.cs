namespace GooglePlayGames.BasicApi
{
    /// <summary>A filter to pull back only scores from a certain collection.</summary>
    public enum LeaderboardCollection
    {
        /// <summary>The public collection.</summary>
        Public = 1,
        /// <summary>The social collection.</summary>
        /// <remarks>Only public when using Google+ Settings.</remarks>
        Social = 2,
    }

    /// <summary>
    ///   The method the scores should be filtered by when pulling score
    ///   data.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>Scores will be based on their ranking.</summary>
        TopScores = 1,
        /// <summary>Scores will be focused around the player.</summary>
        PlayerCentered = 2,
    }

    /// <summary>
    ///   The time span for scores that are being filtered by when pulling
    ///   score data.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>Only scores from today.</summary>
        Daily = 1,
        /// <summary>Only scores from the current week.</summary>
        Weekly = 2,
        /// <summary>All scores.</summary>
        AllTime = 3,
    }
}
