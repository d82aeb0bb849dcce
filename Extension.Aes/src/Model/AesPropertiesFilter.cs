/*
 * Limits which properties are refreshed during communication for this device. When general
 * properties are activated, the predicate passed to the communication filter service matches only
 * the device info property named RdDevData. No other property passes this filter.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Aes.Model
{
    public class AesPropertiesFilter : PropertiesFilterServiceBase<IAnalogDevicePropertiesNamesGenerator>, IAesPropertiesFilter
    {
        public AesPropertiesFilter(ICommunicationFilterService communicationFilterService, AnalogDevicePropertiesNamesGenerator<AesDeviceDescriptor> propertiesNamesGenerator) : base(communicationFilterService, propertiesNamesGenerator)
        {
        }

        public override void ActivateGeneralProperties()
        {
            CommunicationFilterService.FilterRefreshableProperties(delegate(DeviceInfoProperty d) { return d.Name == "RdDevData"; });
        }
    }
}
