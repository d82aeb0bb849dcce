/*
 * Lets callers convert values using the device's own data-type codes. Each code is first mapped to
 * the shared analog type, which throws for unknown codes, and the shared base conversion then does
 * the work.
 */
using System.Linq;
using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Utils;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Services;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Service for converting AA/X values.
    /// </summary>
    public class AaxConversionService : ConversionService, IAaxConversionService
    {
        public object ConvertBytesToValue(byte[] data, AaxObjectDataType objectDataType)
        {
            return base.ConvertBytesToValue(data, objectDataType.AsAnalogObjectDataType());
        }

        public byte[] ConvertyValueToBytes(object value, AaxObjectDataType objectDataType)
        {
            // This resolves to the override below, so both byte-producing paths return a new array
            // built by ToArray.
            return ConvertyValueToBytes(value, objectDataType.AsAnalogObjectDataType());
        }

        public override byte[] ConvertyValueToBytes(object value, AnalogObjectDataType objectDataType)
        {
            return base.ConvertyValueToBytes(value, objectDataType).ToArray();
        }
    }


}
