/*
 * Creates the empty device object of a type, with no live communication, as the discoverers do.
 */
using System;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.Devices
{
    public class DeviceFactory : IDeviceFactory
    {
        public IpDevice Create(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.Qas316: return new Qas316(new NullDeviceCommunication());
                case DeviceType.Qas364: return new Qas364(new NullDeviceCommunication());
                case DeviceType.Mlc: return new MlcDevice(new NullDeviceCommunication());
                default: throw new NotSupportedException($"Devices of type {deviceType} are created by their discoverer only.");
            }
        }
    }
}
