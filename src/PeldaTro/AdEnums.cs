namespace PeldaTro
{
    /// <summary>
    /// Where in the game an ad is shown; its AdType decides how the networks load and show it.
    /// </summary>
    public enum AdPlacement
    {
        [AdType(AdType.Rewarded)] Default,
        [AdType(AdType.Rewarded)] Revive,
        [AdType(AdType.Interstitial)] GameOver,
        [AdType(AdType.Interstitial)] AppResume,
        [AdType(AdType.Rewarded)] GiftBox,
        [AdType(AdType.Interstitial)] NewHighScore,
        [AdType(AdType.Rewarded)] LuckyWheel,
        [AdType(AdType.Rewarded)] MoreGold,
        [AdType(AdType.Banner)] BottomBanner
    }

    public enum AdType
    {
        Rewarded,
        Interstitial,
        Banner,
        Native
    }

    public enum AdNetwork
    {
        Admob,
        FAN,
        Unity,
        Test
    }
}
