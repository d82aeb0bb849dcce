/*
 * Limits which device properties are refreshed while the general page is active, choosing them by
 * a test on each property's name.
 */
using System;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Wss.Model
{
    public class WssPropertiesFilter : PropertiesFilterServiceBase<AnalogDevicePropertiesNamesGenerator<WssDeviceDescriptor>>, IWssPropertiesFilter
    {
        public WssPropertiesFilter(ICommunicationFilterService communicationFilterService, AnalogDevicePropertiesNamesGenerator<WssDeviceDescriptor> propertiesNamesGenerator)
            : base(communicationFilterService, propertiesNamesGenerator)
        {
        }

        public override void ActivateGeneralProperties()
        {
            // Keeps the property named exactly RdDevData, plus any property whose name merely
            // contains either read-data marker, so more than one name can match each marker.
            CommunicationFilterService.FilterRefreshableProperties(d => d.Name == "RdDevData" || d.Name.Contains("SetReadIdAndReadCalculationData") || d.Name.Contains("SetReadIdAndReadLogicData"));
        }
    }
}
