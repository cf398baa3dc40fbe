/*
 * Defines the banner sizes and screen placements an ad view can choose from.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }
    
    public enum AdPosition
    {
        CUSTOM,
        TOP,
        BOTTOM
    }    
}
