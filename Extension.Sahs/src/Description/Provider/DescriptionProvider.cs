/*
 * Finds a device description by building a resource name from the device data and reading it
 * through the pipeline. Both public overloads end in ReadDeviceDescription. That method stores the
 * result in DeviceDescription, logs every exception the pipeline collected and returns the result.
 * The last description read stays available through the property until the next call replaces it.
 */
using lanleLor.Base;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Interfaces;
using System;
using System.Linq;
using System.Reflection;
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

        public DeviceDescription DeviceDescription { get; private set; }

        public DeviceDescription GetDeviceDescription(ushort deviceType, Version deviceFirmwareVersion, DescriptionSource source)
        {
            // Example: deviceType 12 with firmware version 1.2 gives "12_1.2.xml";
            // Version.ToString writes only the components the version was built with.
            var descriptionName = $"{deviceType}_{deviceFirmwareVersion}.xml";
            Logger logger = Logger.GetLogger();
            logger.LogInfo($"Extracting {descriptionName} from {source}");

            return ReadDeviceDescription(descriptionName);
        }

        /// <summary>
        /// Reads the description of a device of the range (S, P, H) with that many outputs from the
        /// device definitions shipped with the tool: "{range}{outputs}.xml" beside the common
        /// description files (the file name is taken relative to resourcesNamespace).
        /// </summary>
        public DeviceDescription GetDeviceDescription(string deviceRange, byte numberOfOutputs, Version deviceFirmwareVersion, DescriptionSource source,
            string resourcesNamespace, string deviceDefinitionsNamespace, Assembly assembly)
        {
            // The folder prefix is the definitions namespace taken relative to the resources
            // namespace. Example: resources "A.Res" and definitions "A.Res.Devices" give
            // "Devices.", so range "S" with 4 outputs reads "Devices.S4.xml". A definitions
            // namespace outside the resources one gives no prefix, so the same device reads
            // "S4.xml".
            var definitionsFolder = deviceDefinitionsNamespace.StartsWith(resourcesNamespace + ".")
                ? deviceDefinitionsNamespace.Substring(resourcesNamespace.Length + 1) + "."
                : string.Empty;
            var descriptionName = $"{definitionsFolder}{deviceRange}{numberOfOutputs}.xml";
            Logger.GetLogger().LogInfo($"Extracting {descriptionName} (version {deviceFirmwareVersion}) from {source}");

            return ReadDeviceDescription(descriptionName);
        }

        private DeviceDescription ReadDeviceDescription(string descriptionName)
        {
            DeviceDescription = _pipeline.ReadDeviceDescription(descriptionName);
            // Pipeline exceptions are only logged here, not thrown, so the caller gets whatever
            // the pipeline returned.
            foreach (var exception in _pipeline.Exceptions)
                Logger.GetLogger().LogError(exception.InternalException, $"Reading {descriptionName}: {exception.Type}");
            return DeviceDescription;
        }
    }
}
