/*
 * Reads device descriptions from the XML resources embedded in an extension's assembly and merges
 * one description's properties into another.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace lanleLor.Base
{
    public static class DeviceInfoExtension
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DeviceInfo));

        /// <summary>
        /// Reads the embedded resource of the assembly that holds assemblyType. A resource that is
        /// not there throws, naming the resource and the assembly.
        /// </summary>
        public static DeviceInfo LoadDeviceInfo(string resourceName, Type assemblyType)
        {
            var assembly = assemblyType.Assembly;
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException($"Device description {resourceName} is not embedded in {assembly.GetName().Name}.", resourceName);
                var deviceInfo = (DeviceInfo)Serializer.Deserialize(stream);
                if (deviceInfo.Properties == null)
                    deviceInfo.Properties = new DeviceInfoProperty[0];
                return deviceInfo;
            }
        }

        /// <summary>
        /// Adds the other description's properties after the existing ones; name, type and channel
        /// counts stay as they are.
        /// </summary>
        public static void Append(this DeviceInfo deviceInfo, DeviceInfo other)
        {
            if (other?.Properties == null)
                return;
            deviceInfo.Properties = (deviceInfo.Properties ?? new DeviceInfoProperty[0]).Concat(other.Properties).ToArray();
        }
    }
}
