/*
 * Builds simulated devices and loads raw configuration bytes into them as numbered properties,
 * each holding at most nine bytes.
 */
using System;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace Extension.Hvac.Extensions
{
    public static class SimulatedDeviceCreator
    {
        public static SimulatedDevice CreateSimulatedDevice(string deviceName, IBranding branding, ushort deviceType, IExtension extension)
        {
            return new SimulatedDevice(branding, 1, deviceType, extension);
        }

        public static void RegisterSimulatedProperties(SimulatedDevice sd, byte[] rawConfigurationBytes)
        {
            const int maxBytesPerLine = 9;
            // The line count rounds up, so the last chunk may be short: 20 bytes give 3 properties
            // (Part1.Of3 to Part3.Of3) holding 9, 9 and 2 bytes, and an empty array registers
            // nothing.
            var numberOfLines = (int)Math.Ceiling(rawConfigurationBytes.Length * 1d / maxBytesPerLine);
            for (var line = 0; line < numberOfLines; ++line)
            {
                var lineByteData = rawConfigurationBytes.Skip(line * 9).Take(9).ToArray();
                sd.RegisterSimulatedProperty(string.Format("Read.DeviceConfiguration.Part{0}.Of{1}", line + 1, numberOfLines), lineByteData);
            }
        }
    }
}
