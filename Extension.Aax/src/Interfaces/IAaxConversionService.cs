/*
 * Converts between raw bytes and values for AAX object data types, on top of the general
 * IConversionService.
 */
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Aax.Interfaces
{
    public interface IAaxConversionService : IConversionService
    {
        object ConvertBytesToValue(byte[] data, AaxObjectDataType objectDataType);

        byte[] ConvertyValueToBytes(object value, AaxObjectDataType objectDataType);
    }
}
