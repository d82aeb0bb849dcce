/*
 * Converts raw bytes to values and back for a given object data type, and renders raw longitude
 * and latitude words as text.
 */
namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IConversionService
    {
        object ConvertBytesToValue(byte[] data, AnalogObjectDataType analogObjectDataType);
        byte[] ConvertyValueToBytes(object value, AnalogObjectDataType analogObjectDataType);
        string RenderLongitude(ushort rawValue);
        string RenderLatitude(ushort rawValue);
    }
}
