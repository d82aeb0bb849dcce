/*
 * Looks up a device description either by device type or by device range and output count, each
 * with a firmware version and a DescriptionSource saying where the description comes from. The
 * second overload also takes two namespace strings and an Assembly.
 */
using System;
using System.Reflection;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Interfaces
{
    public enum DescriptionSource
    {
        ProvidedWithTool,
        Internet,
        Device
    }

    public interface IDeviceDescriptionProvider
    {
        /// <summary>
        /// The description read last.
        /// </summary>
        DeviceDescription DeviceDescription { get; }

        DeviceDescription GetDeviceDescription(ushort deviceType, Version deviceFirmwareVersion, DescriptionSource source);

        DeviceDescription GetDeviceDescription(string deviceRange, byte numberOfOutputs, Version deviceFirmwareVersion, DescriptionSource source,
            string resourcesNamespace, string deviceDefinitionsNamespace, Assembly assembly);
    }
}
