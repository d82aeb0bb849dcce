/*
 * Maps the device's own object-data-type codes onto the shared analog types used for conversion
 * and range lookup. Each supported code has exactly one target, and the two 8-bit unsigned codes
 * go to different targets. Any other value, such as an unlisted number cast from a reply byte,
 * throws ArgumentException, which also makes parsing a channel configuration fail.
 */
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice;
using System;

namespace lanleLor.Aax.Utils
{
    public static class ExtensionMethods
    {
        public static AnalogObjectDataType AsAnalogObjectDataType(this AaxObjectDataType aaxObjectDataType)
        {
            switch (aaxObjectDataType)
            {
                case AaxObjectDataType.BIT8_UNSGINED_DPT_5_005: return AnalogObjectDataType.BIT8_UNSIGNED;
                case AaxObjectDataType.BIT8_UNSGINED_DPT_5_001: return AnalogObjectDataType.BIT8_DPT_5001;
                case AaxObjectDataType.BIT8_SIGNED: return AnalogObjectDataType.BIT8_SIGNED;
                case AaxObjectDataType.BIT16_UNSIGNED: return AnalogObjectDataType.BIT16_UNSIGNED;
                case AaxObjectDataType.BIT16_SIGNED: return AnalogObjectDataType.BIT16_SIGNED;
                case AaxObjectDataType.BIT16_FLOAT: return AnalogObjectDataType.BIT16_FLOAT;
                case AaxObjectDataType.BIT32_FLOAT: return AnalogObjectDataType.BIT32_FLOAT;
                default: throw new ArgumentException($"{aaxObjectDataType} is not valid AaxObjectDataType", nameof(aaxObjectDataType));
            }
        }
    }
}
