/*
 * Describes, as a flat set of on/off flags, which features a lighting gateway model supports, on
 * top of the base light capabilities it inherits. The type holds no logic: every flag is an
 * auto-property that whoever builds the object sets, and readers only test the flags to decide
 * which operations and controls to offer. All flags start as false except
 * CanMoveMonitoredBallasts, which starts as true. A freshly created instance therefore claims none
 * of the optional features but still allows monitored ballasts to be moved.
 */
using Extension.DALI.Model;

namespace Extension.DALI.Devices
{
    /// <summary>
    /// Sealed, so the flag set cannot be extended by subclassing, and a new capability has to be
    /// added here as another property. The flags are independent bools with public setters, so
    /// nothing enforces combinations between them. For example, CanSetEmergencyLevel can be true
    /// while EmergencyLightsCapable is false, so callers that depend on such a pair must check both
    /// flags.
    /// </summary>
    public sealed class DeviceCapabilities : LightDeviceCapabilities
    {
        /// <summary>
        /// Indicates if device is capable to run <see cref="DaliState.BurnIn"/> activity and query burn-in data.
        /// </summary>
        public bool HasBurnInFeature { get; set; }

        /// <summary>
        /// Indicates if the device supports the feature: BurnIn timers and operating hours for groups
        /// </summary>
        public bool HasBurnInTimersAndOperatingHoursForGroups { get; set; }

        /// <summary>
        /// Indicates if device is capable to save forced status event in log feature.
        /// </summary>
        public bool HasForceLockFeature { get; set; }

        /// <summary>
        /// Indicates if device is capable to monitor ballasts.
        /// </summary>
        public bool HasBallastMonitoring { get; set; }

        /// <summary>
        /// Indicates if device is capable to reset ballast.
        /// </summary>
        public bool HasResetBallastFeature { get; set; }

        /// <summary>
        /// Indicates if device is capable to receive and manage automatic addressing status events.
        /// </summary>
        public bool HasAutomaticAddressingFeature { get; set; }

        /// <summary>
        /// Indicates if device is capable to receive and manage manual operation status events.
        /// </summary>
        public bool HasManualOperationStatus { get; set; }

        /// <summary>
        /// Indicates that the device is capable to read ECU version and display it.
        /// </summary>
        public bool HasEcuVersion { get; set; }

        /// <summary>
        /// Indicates that the device is capable to receive information about DALI fault.
        /// </summary>
        public bool HasInformationAboutDaliFault { get; set; }

        /// <summary>
        /// Indicates that the device is capable to receive information about DALI supply failure.
        /// </summary>
        public bool HasDaliGatewayVoltageSupplyStatus { get; set; }

        /// <summary>
        /// Indicates that the device can provide information about more than 64 ballasts. 
        /// </summary>
        public bool HasInformationAboutMoreThan64Ballasts { get; set; }

        /// <summary>
        /// The information if monitored ballasts which lamp was turned on as the last one shall be automatically assigned into the last group.
        /// </summary>
        public bool AutomaticAssignmentToLastGroup { get; set; }

        /// <summary>
        /// Indicates if the device can provide SkipPage command and read content of the Skip Page 0.
        /// </summary>
        public bool CanProvideReports { get; set; }

        /// <summary>
        /// Indicates if device has implemented memory bank 255 with Firmware version.
        /// </summary>
        public bool HasDaliFirmware { get; set; }

        /// <summary>
        /// Indicates that the device is capable to restore using Command 21.
        /// </summary>
        public bool CanClearMonitoringFlag { get; set; }

        /// <summary>
        /// Indicates if the dimming mode controls are present
        /// </summary>
        public bool HasDimmingMode { get; set; }

        /// <summary>
        /// Indicates if the device is capable to run with "emergency lights" environment.
        /// </summary>
        public bool EmergencyLightsCapable { get; set; }

        /// <summary>
        /// Notifies if the device is capable to set emergency level. In opposite - has to be invisible in opposite to "EmergencyLightsCapable"
        /// </summary>
        public bool CanSetEmergencyLevel { get; set; }

        /// <summary>
        /// Indicates if the device has implemented Rest status in emergency light
        /// </summary>
        public bool HasRestStatusInEmergencyLight { get; set; }

        /// <summary>
        /// Indicates if the device has implemented Inhibit status in emergency light
        /// </summary>
        public bool HasInhibitStatusInEmergencyLight { get; set; }

        /// <summary>
        /// Indicates if the device is capable to have overlapping groups (multiple groups containing same addresses)
        /// </summary>
        public bool CanHaveOverlappingGroups { get; set; }

        /// <summary>
        /// Indicates that the device can perform operations with LightColor parameters 
        /// </summary>
        public bool HasLightColorControl { get; set; }

        /// <summary>
        /// Indicates that the device is capable to store and display operating hours.
        /// </summary>
        public bool HasOperatingHours { get; set; }

        /// <summary>
        /// Indicates if the device is capable to process requests to turn on/off all unadressed ballasts.
        /// </summary>
        public bool HasUnadressedBallastsFeature { get; set; }

        /// <summary>
        /// Indicates if the device can acknowledge a fault
        /// </summary>
        public bool CanAcknowledgeFault { get; set; }

        /// <summary>
        /// Indicates if the device can receive broadcast telegram (0xFF)
        /// </summary>
        public bool HasBroadcastTelegram { get; set; }

        /// <summary>
        /// Indicates if the device has device type conflict status.
        /// </summary>
        public bool HasDeviceTypeConflictStatus { get; set; }

        /// <summary>
        /// Indicates if the device (converter) supports the Binary Search algorithm
        /// </summary>
        public bool HasBinarySearch { get; set; }

        /// <summary>
        /// Indicates if the device (converter) supports the Memory property: FreeMemoryBytes
        /// </summary>
        public bool HasInformationAboutMemory { get; set; }

        /// <summary>
        /// Indicates if the device (converter) supports the New DALI Ballast Level selection
        /// </summary>
        public bool HasNewDaliBallastLevelSelection { get; set; }

        /// <summary>
        /// Indicates if the device should block address swapping for monitored ballasts, so that monitored ballasts
        /// remain at their assigned addresses (and are not swapped with short address 63 ballasts)
        /// </summary>
        public bool BlockAddressSwappingForMonitoredBallasts { get; set; }

        /// <summary>
        /// Indicates if the device supports command 12.SelectAddress for addressing
        /// </summary>
        public bool SupportsCommand12ForSelectingAddress { get; set; }

        /// <summary>
        /// Indicates if the device (converter) features the redesigned table for individual ballast monitoring
        /// </summary>
        public bool HasIndividualBallastMonitoring { get; set; }

        /// <summary>
        /// Indicates if the device supports the collection of broadcast converter identification information (UID, Bridge ID, Version)
        /// on the line connected to it.
        /// </summary>
        public bool HasBroadcastConverterIdentification { get; set; }

        /// <summary>
        /// Indicates if the device supports retrieving battery capacity via configuration property (ImmediateBatteryCapacity).
        /// </summary>
        public bool HasImmediateInformationAboutBatteryCapacity { get; set; }

        /// <summary>
        /// Indicates if the device supports toggling DALI page.
        /// </summary>
        public bool CanToggleDaliPage { get; set; }

        /// <summary>
        /// Indicates if the device supports configuration mode toggling.
        /// </summary>
        public bool CanToggleConfigurationMode { get; set; }

        /// <summary>
        /// Indicates if the device supports saving persistent variables.
        /// </summary>
        public bool HasSavePersistentVariables { get; set; }

        /// <summary>
        /// Indicates if the device is a mobile version (suitable for: responsive mode, horizontal resizing only, and a smaller window).
        /// </summary>
        public bool IsMobile { get; set; }

        /// <summary>
        /// Indicates whether monitored ballasts can be moved between monitored and non-monitored addresses.
        /// If false, the device is considered old-generation and additional logic should be applied.
        /// </summary>
        public bool CanMoveMonitoredBallasts { get; set; } = true;
    }
}
