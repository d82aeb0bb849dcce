/*
 * Describes a device model with its branded names and the applications it supports. The static
 * predicates build firmware checks.
 */
using System;
using System.Linq;

namespace Extension.DALI.Model
{
    public class DeviceDescription
    {
        public string ProductRangeName { get; set; }
        public string DeviceName { get; set; }
        public string JaegerDeviceName { get; set; }
        public string JaegerProductRangeName { get; set; }
        public string MelvetoDeviceName { get; set; }
        public string MelvetoProductRangeName { get; set; }
        public int DeviceType { get; set; }

        public LightDeviceDescription[] SupportedApplications { get; set; }

        public LightDeviceDescription FindDescription(Version applicationVersion)
        {
            // Returns the first application whose list contains this exact version, or null.
            // Version equality counts unset parts, so 1.0 does not match 1.0.0.
            return SupportedApplications.FirstOrDefault(e => e.SupportedApplicationVersions.Contains(applicationVersion));
        }

        public static Func<Version, bool> AlwaysSupported = v => true;
        public static Func<Version, bool> NeverSupported = v => false;

        /// <summary>
        /// SupportedFrom(2, 1) returns a predicate that is true for 2.1, 2.1.5 and 3.0, and false
        /// for 2.0.
        /// </summary>
        public static Func<int, int, Func<Version, bool>> SupportedFrom =
            (major, minor) => firmware => firmware >= new Version(major, minor);
    }
}
