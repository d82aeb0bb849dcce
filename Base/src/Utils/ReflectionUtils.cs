/*
 * Reads attributes from enum values and from the classes of objects.
 */
using System;
using System.Linq;
using System.Reflection;

namespace lanleLor.Utils
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// The attribute on the enum member, or null when the member has none.
        /// </summary>
        public static TAttribute ExtractAttributeFromEnumValue<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            var member = value.GetType().GetField(value.ToString());
            return member?.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().FirstOrDefault();
        }

        /// <summary>
        /// The attribute on the object's class (inherited ones included), or null.
        /// </summary>
        public static TAttribute ExtractAttributeFromObject<TAttribute>(object value) where TAttribute : Attribute
        {
            return value.GetType().GetCustomAttribute<TAttribute>(true);
        }
    }
}
