using System;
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
        DeviceDescription GetDeviceDescription(ushort deviceType, Version deviceFirmwareVersion, DescriptionSource source);
    }
}
