/*
 * Chooses which device properties the communication layer polls. At construction, and whenever
 * ActivateGeneralProperties is called, it passes a predicate that matches a fixed list of general
 * read properties. ActivateLoggerProperties passes a predicate that matches the logger
 * configuration names from the names generator and every property whose name starts with
 * RdLoggerData.
 */
using System;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Services;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Wzs.Model
{
    public class WzsPropertiesFilter : PropertiesFilterServiceBase<AnalogDevicePropertiesNamesGenerator<WzsDeviceDescriptor>>, IWzsPropertiesFilter
    {
        private static readonly string[] GeneralProperties = {"RdDateTime", "RdGeoPosition", "ReadDateTimeConfig","ReadConfig","RdDevData"};

        public WzsPropertiesFilter(ICommunicationFilterService communicationFilterService, AnalogDevicePropertiesNamesGenerator<WzsDeviceDescriptor> propertiesNamesGenerator) : base(communicationFilterService, propertiesNamesGenerator)
        {
            ActivateGeneralProperties();
        }

        public override void ActivateGeneralProperties()
        {
            CommunicationFilterService.FilterRefreshableProperties(
                d => GeneralProperties.Contains(d.Name));
        }

        public void ActivateLoggerProperties()
        {
            // Configuration entries are matched on d.Name, while logger data is matched by prefix
            // on d.PropertyName. The generator's list is created again for each property tested.
            CommunicationFilterService.FilterRefreshableProperties(d => 
                PropertiesNamesGenerator.CreateLoggerConfigurationProperties().Contains(d.Name) || d.PropertyName.StartsWith("RdLoggerData"));
        }
    }
}
