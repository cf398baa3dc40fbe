/// <summary>
/// Color themes numbered 1 to 6; the default value 0 names no theme.
/// </summary>
public enum Theme
{
    DARK = 1,
    SUNRISE = 2,
    SNOW = 3,
    SUNSET = 4,
    WHITE = 5,
    MID_NIGHT = 6
}
