using lanleLor.Base;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Interfaces;
using System;
using System.Linq;
using lanleLor.Base.Logger;

namespace Extension.Elvotix.Description.Provider
{
    internal class DescriptionProvider : IDeviceDescriptionProvider
    {
        private readonly IPipeline _pipeline;

        public DescriptionProvider(IPipeline pipeline)
        {
            _pipeline = pipeline;
        }

        public DeviceDescription GetDeviceDescription(ushort deviceType, Version deviceFirmwareVersion, DescriptionSource source)
        {
            var descriptionName = $"{deviceType}_{deviceFirmwareVersion}.xml";
            Logger logger = Logger.GetLogger();
            logger.LogInfo($"Extracting {descriptionName} from {source}");

            return null;
        }
    }
}
