/*
 * Exposes the converted device data and the properties filter of this device's model to code that
 * resolves IAesModel.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Aes.Model
{
    public interface IAesModel : IAnalogDeviceModel
    {
        RdDevData RdDevData { get; }
        IAesPropertiesFilter PropertiesFilter { get; }
    }
}
