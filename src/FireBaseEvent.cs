/// <summary>
/// Analytics event names. EVENT_BANNER_ADS_CLICK is a format string: {0} is where the banner was
/// clicked.
/// </summary>
public static class FireBaseEvent
{
    public const string EVENT_RATE_CLICK = "rate_click";
    public const string EVENT_BANNER_ADS_CLICK = "banner_ads_click_{0}";
}
