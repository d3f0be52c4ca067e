namespace GooglePlayGames.BasicApi
{
    /// <summary>The source to use when fetching resources.</summary>
    public enum DataSource
    {
        /// <summary>Indicates to read from cache, but fall back to network.</summary>
        ReadCacheOrNetwork,
        /// <summary>Fetch from network only.</summary>
        ReadNetworkOnly
    }
}
