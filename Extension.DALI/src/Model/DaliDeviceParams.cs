/*
 * DALI capabilities and sizes of one application. The constructor sets IsSetCentralValueSupported
 * to true and five other flags to false. Properties it does not set keep their type defaults.
 */
using System;

namespace Extension.DALI.Model
{
    public class DaliDeviceParams
    {
        public DaliDeviceParams()
        {
            StartNewAddressingCapable = false;
            IsEmergencyLightFullySupported = false;
            IsDGS1161DevicePropertiesDefinition = false;
            HasDeviceStatus = false;
            IsSetCentralValueSupported = true;
        }

        /// <summary>
        /// PropertiesUtils loops over outputs 0 to NumberOfOutputs - 1 and casts each index to a
        /// byte channel.
        /// </summary>
        public int NumberOfOutputs { get; set; }

        public int BallastsPerOutput { get; set; }

        public bool IsOldCommunicationModel { get; set; }

        public bool ResetBallastsCapable { get; set; }

        public bool IsDgs11 { get; set; }

        public bool SetDimmingModeCapable { get; set; }

        public bool OverlappingGroupsCapable { get; set; }

        public bool IsProperty219Supported { get; set; }

        public bool IsSetCentralValueSupported { get; set; }

        public bool KnxGroupCapable { get; set; }

        /// <summary>
        /// This predicate is not given a default by the constructor, so it stays null until
        /// assigned and must be set before it is called.
        /// </summary>
        public Func<Version, bool> RequestEmergencyCapable { get; set; }

        public bool StartNewAddressingCapable { get; set; }

        public bool IsEmergencyLightFullySupported { get; set; }

        public bool IsDGS1161DevicePropertiesDefinition { get; set; }

        public bool HasDeviceStatus { get; set; }
    }
}
