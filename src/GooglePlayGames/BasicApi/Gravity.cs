/*
 * Popup placement values; SetGravityForPopups in IClientImpl takes one of them.
 */
namespace GooglePlayGames.BasicApi
{
    using UnityEngine.SocialPlatforms;

    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
