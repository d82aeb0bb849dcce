/*
 * Describes one application of a light device: its kind, supported versions, group count, and the
 * DALI, light-controller and all-view parameters.
 */
using System;

namespace Extension.DALI.Model
{
    public class LightDeviceDescription
    {
        public LightDeviceDescription()
        {
            HasEmergencyLight = false;
            HasDALIFirmware = false;
        }

        public string DeviceName { get; set; }
        public string IndividualAddress { get; set; }
        public bool IsDali { get; set; }
        public bool IsDaliNewGeneration { get; set; }

        /// <summary>
        /// Determines whether the application has a light controller function.
        /// </summary>
        public bool IsLightController { get; set; }

        public bool HasAllView { get; set; }
        public bool HasEmergencyLight { get; set; }

        public bool HasDALIFirmware { get; set; }
        /// <summary>
        /// PropertiesUtils reads KNX group config only when this is 8 or 16, and reads a name and
        /// member list for each group.
        /// </summary>
        public int NumberOfGroups { get; set; }

        /// <summary>
        /// DeviceDescription.FindDescription matches these versions by exact equality.
        /// </summary>
        public Version[] SupportedApplicationVersions { get; set; }
        public Func<Version, bool> IsFirmwareSupported { get; set; }

        /// <summary>
        /// PropertiesUtils reads IsOldCommunicationModel and NumberOfOutputs from here, so it must
        /// be set before post-connect requests are built.
        /// </summary>
        public DaliDeviceParams DaliParams { get; set; }

        public LightControllerDeviceParams LightControllerParams { get; set; }

        public AllViewParams AllViewParams { get; set; }

        public LightDeviceSettings DeviceSettings { get; set; }

        public delegate LightDeviceDescription Factory();
    }
}
