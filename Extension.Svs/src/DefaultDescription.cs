/*
 * Holds the static catalogue of the device models this extension handles, with a lookup from an
 * application version to the matching application description. The static constructor fills
 * SupportedDevices with two DeviceDescription entries the first time the class is used. Each entry
 * carries one SvsDeviceDescription, and that entry's Is640 flag tells the two models apart. The
 * DeviceType values here are the same constants the two extension classes pass to their base.
 */
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Svs
{
    public static class DefaultDescription
    {
        public static List<DeviceDescription> SupportedDevices;

        static DefaultDescription()
        {
            var list = new List<DeviceDescription>();

            // Both entries accept application versions 0.6, 1.0 and 1.1 for lookup, but only 1.0
            // and 1.1 are listed for display.
            list.Add(new DeviceDescription()
            {
                ProductRange = "SV/S",
                JaegerProductRange = "6180",
                DeviceName = "SV/S 30.320.2.1",
                JaegerDeviceName = "6180/18",
                DeviceType = 0xA085,
                SupportedApplications = new[]
                {
                    new SvsDeviceDescription {SupportedApplicationVersions = new[]{"0.6", "1.0", "1.1"}, DisplayedApplicationVersions = new[] { "1.0", "1.1" }, Is640 = false },
                }
            });

            list.Add(new DeviceDescription()
            {
                ProductRange = "SV/S",
                JaegerProductRange = "6180",
                DeviceName = "SV/S 30.640.5.1",
                JaegerDeviceName = "6180/19",
                DeviceType = 0xA084,
                SupportedApplications = new[]
                {
                    new SvsDeviceDescription {SupportedApplicationVersions = new[]{"0.6", "1.0", "1.1"}, DisplayedApplicationVersions = new[] { "1.0", "1.1" }, Is640 = true },
                }
            });

            SupportedDevices = list;
        }
    }

    public class DeviceDescription
    {
        public string ProductRange { get; set; }

        public string DeviceName { get; set; }

        public string JaegerDeviceName { get; set; }

        public string JaegerProductRange { get; set; }

        public int DeviceType { get; set; }

        public SvsDeviceDescription[] SupportedApplications { get; set; }

        /// <summary>
        /// With a non-blank version, returns the first application description whose accepted
        /// versions contain that exact string, or null if none does: "1.1" matches and "1.2" gives
        /// null. A null, empty or whitespace version returns the first description instead, or null
        /// when the array is empty.
        /// </summary>
        public SvsDeviceDescription FindDescription(string applicationVersion)
        {
            if (!string.IsNullOrWhiteSpace(applicationVersion))
            {
                return SupportedApplications
                    .ToList()
                    .FirstOrDefault(e => e.SupportedApplicationVersions.Contains(applicationVersion));
            }

            return SupportedApplications.ToList().FirstOrDefault();
        }
    }

    public class SvsDeviceDescription
    {
        public string[] SupportedApplicationVersions
        {
            get;
            set;
        }

        public string[] DisplayedApplicationVersions
        {
            get;
            set;
        }

        public bool Is640
        {
            get;
            set;
        }
    }
}
