namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where to read data from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// ReadCacheOrNetwork is 0, which makes it the default value.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
