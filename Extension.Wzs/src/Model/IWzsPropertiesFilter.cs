/*
 * Properties filter that adds a call to activate the logger properties.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wzs.Model
{
    public interface IWzsPropertiesFilter : IAnalogDevicePropertiesFilter
    {
        void ActivateLoggerProperties();
    }
}
