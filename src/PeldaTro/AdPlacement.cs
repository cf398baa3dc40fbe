/*
 * Maps each AdPlacement value to the AdType declared on its enum member with AdTypeAttribute, read
 * by reflection on every call.
 */
using System;
using System.Linq;
using System.Reflection;

namespace PeldaTro
{
    public static class EnumExtensions
    {
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            // Enum.GetName returns null for a value with no named member, and GetField then
            // throws.
            var name = Enum.GetName(type, value);
            return type.GetField(name)
                .GetCustomAttributes(false)
                .OfType<TAttribute>()
                .SingleOrDefault();
        }
    }


    public class AdTypeAttribute : Attribute
    {

        internal AdTypeAttribute(AdType adType)
        {
            this.adType = adType;
        }

        public AdType adType { get; private set; }
    }

    public static class AdPlacementExtensions
    {
        public static AdType GetAdType(this AdPlacement p)
        {
            var value = p.GetAttribute<AdTypeAttribute>();

            // A placement whose member lacks the attribute gets null here, and reading adType then
            // throws.
            return value.adType;
        }
    }
}
