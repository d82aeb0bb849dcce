/*
 * Tags an enum value with the byte that stands for it on the device (for example a property id),
 * read back with ReflectionUtils.ExtractAttributeFromEnumValue<EnumValueByteTag>(value).Value.
 */
using System;

namespace lanleLor.Utils
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumValueByteTag : Attribute
    {
        public EnumValueByteTag(byte value)
        {
            Value = value;
        }

        public byte Value { get; }
    }
}
