/*
 * Holds the static catalogue of supported devices, each with its per-application capabilities,
 * group and output counts and firmware limits, and looks up one device's application description
 * by name and version. The static constructor builds the whole list once, before the class is
 * first used, and FindDescription reads it. FindDescription picks the first device whose name
 * matches under either brand, then asks that device for the entry that matches the application
 * version. A miss on either the device or the version becomes an ArgumentException with a
 * localised firmware-version message, so callers never get null back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Model;

namespace lanleLor.Talmevio
{
    /// <summary>
    /// Static, so one catalogue serves the whole process; entries read from SupportedDevices are
    /// the shared objects themselves, so editing one affects every later reader.
    /// </summary>
    public static class DefaultDescription
    {
        /// <summary>
        /// Product range names used as ProductRangeName by the light-controller entries below; the
        /// gateway entries use inline strings instead.
        /// </summary>
        public const string DLRS = "DLR/S";
        public const string DLRA = "DLR/A";
        public const string TALMEVIO = "LR/S";

        /// <summary>
        /// Public and writable, and assigned here only by the static constructor; because the type
        /// has an explicit static constructor, the list is in place before any static member is
        /// first touched.
        /// </summary>
        public static List<DeviceDescription> SupportedDevices;

        /// <summary>
        /// Takes the device name under either brand plus the application version; returns a
        /// non-null description or throws.
        /// </summary>
        public static LightDeviceDescription FindDescription(string deviceName, System.Version applicationVersion)
	    {
			// First match wins, in list order; the name is compared with both the primary and the
			// second-brand name, so either brand's name finds the same entry.
			DeviceDescription deviceDescription = SupportedDevices.FirstOrDefault((i) => i.DeviceName == deviceName || i.JaegerDeviceName == deviceName);
            LightDeviceDescription description = null;
            // A version match is only requested when a device was found; otherwise description
            // stays null and falls through to the throw below.
            if (deviceDescription != null)
            {
                // Delegates the version choice to the device entry, which holds the
                // SupportedApplications built below.
                description = deviceDescription.FindDescription(applicationVersion);
            }
            if (description == null)
            {
                // Example: an unknown device name leaves deviceDescription null, so description
                // stays null and this line throws; a known name with a version its entry rejects
                // ends the same way. Both cases carry the same localised message.
                throw new ArgumentException(Extension.DALI.Localization.LocalizableStrings.Messages["FirmwareVersionError"].ToString());
            }
            return description;
	    }

        /// <summary>
        /// Builds each entry as its own object graph, so entries with identical settings still
        /// share no objects.
        /// </summary>
        static DefaultDescription()
        {
           // Filled as a local list and published to SupportedDevices only at the end.
           var ret = new List<DeviceDescription>();
           // First gateway entry: new-generation DALI, one output of 64 ballasts, 16 groups,
           // application versions 1.0 to 1.2, a firmware check from SupportedFrom(1, 7), full
           // emergency-light support and no light controller.
           ret.Add(new DeviceDescription() {ProductRangeName = "DG/S", DeviceName = "DG/S1.64.1.1", JaegerDeviceName = "6197/45", JaegerProductRangeName = "6197", DeviceType = 0xA0AA,
                    SupportedApplications = new[]
                    {
                        new LightDeviceDescription
                        {
                            // IsDaliNewGeneration is set only on the first two entries; the others
                            // leave it at its default.
                            IsDali = true,
                            IsDaliNewGeneration = true,
                            IsLightController = false,
                            HasAllView = true,
                            HasEmergencyLight = true,
                            SupportedApplicationVersions = new[] { new System.Version(1, 0), new System.Version(1, 1), new System.Version(1, 2) },
                            IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                            NumberOfGroups = 16,
                            HasDALIFirmware = true,
                            AllViewParams = new AllViewParams
                            {
                                HasGroupName = true,
                                SupportsNewProperties = true,
                                HasEditablePropertiesInConfigurationMode =  DeviceDescription.AlwaysSupported,
                                HasSequence = true,
                                HasLightController=false
                            },
                            DaliParams = new DaliDeviceParams
                            {
                                BallastsPerOutput = 64,
                                NumberOfOutputs = 1,
                                IsOldCommunicationModel = false,
                                ResetBallastsCapable = true,
                                IsDgs11 = false,
                                SetDimmingModeCapable = true,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                IsEmergencyLightFullySupported = true
                            }
                        }
                    }});
            // Same settings as the first entry except NumberOfOutputs = 2 and its own DeviceType
            // and names, giving 2 × 64 = 128 ballast slots by these two counts.
            ret.Add(new DeviceDescription() { ProductRangeName = "DG/S", DeviceName = "DG/S2.64.1.1", JaegerDeviceName = "6197/46", JaegerProductRangeName = "6197", DeviceType = 0xA0AB,
                    SupportedApplications = new[]
                    {
                       new LightDeviceDescription
                       {
                            // A change here does not carry over to the first entry, since each
                            // entry is its own object.
                            IsDali = true,
                            IsDaliNewGeneration = true,
                            IsLightController = false,
                            HasAllView = true,
                            HasEmergencyLight = true,
                            SupportedApplicationVersions = new[] { new System.Version(1, 0), new System.Version(1, 1), new System.Version(1, 2) },
                            IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                            NumberOfGroups = 16,
                            HasDALIFirmware = true,
                            AllViewParams = new AllViewParams
                            {
                                HasGroupName = true,
                                SupportsNewProperties = true,
                                HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported ,
                                HasSequence = true,
                                HasLightController = false
                            },
                            DaliParams = new DaliDeviceParams
							{
								BallastsPerOutput = 64,
								NumberOfOutputs = 2,
								IsOldCommunicationModel = false,
								ResetBallastsCapable = true,
								IsDgs11 = false,
								SetDimmingModeCapable = true,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                IsEmergencyLightFullySupported = true
							}
                        }
                    }});
            // Third gateway entry: its primary and second-brand names are the same string, so both
            // lookup paths land here; it supports only application versions 1.0 and 1.1 and does
            // not set IsDaliNewGeneration.
            ret.Add(new DeviceDescription() { ProductRangeName = "DGN/S", DeviceName = "DGN/S 1.16.1", JaegerDeviceName = "DGN/S 1.16.1", JaegerProductRangeName = "DGN/S", DeviceType = 0xA076,
                    SupportedApplications = new[]
                    {
                       new LightDeviceDescription
                       {
                            // Apart from the versions and the new-generation flag, its
                            // capabilities equal the first entry's: one output, 64 ballasts, 16
                            // groups and a firmware check from SupportedFrom(1, 7).
                            IsDali = true,
                            IsLightController = false,
                            HasAllView = true,
                            HasEmergencyLight = true,
                            SupportedApplicationVersions = new[] { new System.Version(1, 0), new System.Version(1, 1) },
                            IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                            NumberOfGroups = 16,
                            HasDALIFirmware = true,
                            AllViewParams = new AllViewParams
                            {
                                HasGroupName = true,
                                SupportsNewProperties = true,
                                HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported ,
                                HasSequence = true,
                                HasLightController = false
                            },
                            DaliParams = new DaliDeviceParams
							{
								BallastsPerOutput = 64,
								NumberOfOutputs = 1,
								IsOldCommunicationModel = false,
								ResetBallastsCapable = true,
								IsDgs11 = false,
								SetDimmingModeCapable = true,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                IsEmergencyLightFullySupported = true
							}
                        }
                    }});
            // Oldest communication model: IsOldCommunicationModel and IsDgs11 are true, HasAllView
            // is false with an empty AllViewParams, and reset, dimming mode and property 219 are
            // all off. The firmware check is AlwaysSupported.
            ret.Add(new DeviceDescription() { ProductRangeName = "DG/S", DeviceName = "DG/S 1.1", JaegerDeviceName = "6197/41", JaegerProductRangeName = "6197", DeviceType = 0xA019,
                    SupportedApplications = new[]
                    {
                        new LightDeviceDescription
                        {
							// No emergency-light flags, HasDALIFirmware or
							// StartNewAddressingCapable are set here, so these stay at their
							// defaults.
							IsDali = true,
                            IsLightController = false,
                            HasAllView = false,
                            NumberOfGroups = 0,//not really 0 but are represented in the slots like channels.
                            SupportedApplicationVersions = new[] { new System.Version(1, 1), new System.Version(1, 2) },
                            IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                            AllViewParams = new AllViewParams(),
                            DaliParams = new DaliDeviceParams
							{
								BallastsPerOutput = 64,
								NumberOfOutputs = 2,
								IsOldCommunicationModel = true,
								ResetBallastsCapable = false,
								IsDgs11 = true,
								SetDimmingModeCapable = false,
                                IsProperty219Supported = false,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported
							}
						}
                    }});
            // Supports only application version 1.3, with a firmware check from SupportedFrom(1,
            // 8); it keeps the old communication model yet allows overlapping groups, and it is
            // the only entry that does.
            ret.Add(new DeviceDescription() { ProductRangeName = "DG/S", DeviceName = "DG/S 1.16.1", JaegerDeviceName = "6197/44", JaegerProductRangeName = "6197", DeviceType = 0xA057,
					SupportedApplications = new[]
                    {
                        new LightDeviceDescription
						{
							// IsDGS1161DevicePropertiesDefinition and IsSetCentralValueSupported
							// are set only in this entry, and SetDimmingModeCapable is false here,
							// unlike the newer gateways.
							IsDali = true,
                            IsLightController = false,
                            HasAllView = true,
                            NumberOfGroups = 16,
                            SupportedApplicationVersions = new[] { new System.Version(1, 3) },
                            IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 8),
                            HasDALIFirmware = true,
                            AllViewParams = new AllViewParams
                            {
                                HasGroupName = true,
                                SupportsNewProperties = true,
                                HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported,
                                HasSequence = true,
                                HasLightController = false
                            },
                            DaliParams = new DaliDeviceParams
							{
								BallastsPerOutput = 64,
								NumberOfOutputs = 1,
								IsOldCommunicationModel = true,
								ResetBallastsCapable = true,
								IsDgs11 = false,
								SetDimmingModeCapable = false,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = true,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                IsDGS1161DevicePropertiesDefinition = true,
                                IsSetCentralValueSupported = false
							}
						}
                    }});
            // DLRS light controller: DALI with IsLightController true, application version 1.4
            // only, 16 groups, 8 sensors and HasDeviceStatus in its DALI parameters.
            ret.Add(new DeviceDescription() { ProductRangeName = DLRS, DeviceName = "DLR/S 8.16.1M", JaegerDeviceName = "6197/43", JaegerProductRangeName = "6197", DeviceType = 0xA058,
					SupportedApplications = new[]
                    {
                        new LightDeviceDescription
						{
							// AllViewParams leaves HasEditablePropertiesInConfigurationMode unset
							// and turns off new properties and sequences, unlike the gateway
							// entries.
							IsDali = true,
                            IsLightController = true,
                            HasAllView = true,
                            SupportedApplicationVersions = new[] { new System.Version(1, 4) },
                            IsFirmwareSupported = DeviceDescription.AlwaysSupported,
						    NumberOfGroups = 16,
						    AllViewParams = new AllViewParams
						    {
							    HasGroupName = true,
							    SupportsNewProperties = false,
							    HasSequence = false,
                                HasLightController = true
						    },
						    LightControllerParams = new LightControllerDeviceParams
						    {
							    NumberOfSensors = 8,
							    HasDifferentLightCalibrationLogic = true,
                                HasOffsetGroups = false
						    },
						    DaliParams = new DaliDeviceParams
							{
							    BallastsPerOutput = 64,
							    NumberOfOutputs = 1,
							    IsOldCommunicationModel = false,
							    ResetBallastsCapable = true,
							    IsDgs11 = false,
							    SetDimmingModeCapable = true,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                HasDeviceStatus = true,
                            }
                        }
                    }});
            // DLRA light controller: same shape as the DLRS entry but with 8 groups and 4 sensors.
            ret.Add(new DeviceDescription() { ProductRangeName = DLRA, DeviceName = "DLR/A 4.8.1.1", JaegerDeviceName = "6174/40", JaegerProductRangeName = "6174", DeviceType = 0xA071,
					SupportedApplications = new[]
                    {
                        new LightDeviceDescription
						{
							// Both controller entries set HasDifferentLightCalibrationLogic and
							// leave HasOffsetGroups false; the TALMEVIO entries below set neither.
							IsDali = true,
							IsLightController = true,
                            HasAllView = true,
                            NumberOfGroups = 8,
                            SupportedApplicationVersions = new[] { new System.Version(1, 4) },
                            IsFirmwareSupported = DeviceDescription.AlwaysSupported,
						    AllViewParams = new AllViewParams
						    {
							    HasGroupName = true,
							    SupportsNewProperties = false,
							    HasSequence = false,
                                HasLightController = true
						    },
						    LightControllerParams = new LightControllerDeviceParams
						    {
							    NumberOfSensors = 4,
							    HasDifferentLightCalibrationLogic = true,
                                HasOffsetGroups = false
						    },
						    DaliParams = new DaliDeviceParams
							{
							    BallastsPerOutput = 64,
							    NumberOfOutputs = 1,
							    IsOldCommunicationModel = false,
							    ResetBallastsCapable = true,
							    IsDgs11 = false,
							    SetDimmingModeCapable = true,
                                IsProperty219Supported = true,
                                KnxGroupCapable = false,
                                OverlappingGroupsCapable = false,
                                RequestEmergencyCapable = DeviceDescription.AlwaysSupported,
                                StartNewAddressingCapable = true,
                                HasDeviceStatus = true,
                            }
                        }
                    }});
            // First TALMEVIO entry: not DALI, so it has no DaliParams at all; a light controller with 2
            // groups and 2 sensors, for application versions 1.1 and 1.2.
            ret.Add(new DeviceDescription() { ProductRangeName = TALMEVIO, DeviceName = "LR/S 2.16.1", JaegerDeviceName = "6197/20", JaegerProductRangeName = "6197", DeviceType = 0xA049,
					SupportedApplications = new[]
                    {
                        new LightDeviceDescription
						{
							// HasGroupName is set false here and in the next entry, while every
							// other entry that sets it sets it true.
							IsDali = false,
							HasAllView = true,
							IsLightController = true,
                            NumberOfGroups = 2,
						    LightControllerParams = new LightControllerDeviceParams
						    {
							    NumberOfSensors = 2
						    },
                            SupportedApplicationVersions = new[] { new System.Version(1, 1), new System.Version(1, 2) },
                            IsFirmwareSupported = DeviceDescription.AlwaysSupported,
						    AllViewParams = new AllViewParams
						    {
							    HasGroupName = false,
							    SupportsNewProperties = false,
							    HasSequence = false,
                                HasLightController = true
						    },
                        }
                    }});
            // Second TALMEVIO entry: 4 groups and 4 sensors; unlike every other entry it sets no
            // second-brand name or range, so a lookup by a second-brand name cannot reach it.
            ret.Add(new DeviceDescription() { ProductRangeName = TALMEVIO, DeviceName = "LR/S 4.16.1", DeviceType = 0xA050,
					SupportedApplications = new[]
                    {
                        new LightDeviceDescription
						{
							// Apart from the group and sensor counts, its settings match the first
							// TALMEVIO entry.
							IsDali = false,
							IsLightController = true,
							HasAllView = true,
                            NumberOfGroups = 4,
						    LightControllerParams = new LightControllerDeviceParams
						    {
							    NumberOfSensors = 4
						    },
                            SupportedApplicationVersions = new[] { new System.Version(1, 1), new System.Version(1, 2) },
                            IsFirmwareSupported =  DeviceDescription.AlwaysSupported,
						    AllViewParams = new AllViewParams
						    {
							    HasGroupName = false,
							    SupportsNewProperties = false,
							    HasSequence = false,
                                HasLightController = true
					        }
                        }
                    }});

            // Assigned once the list holds all nine entries.
            SupportedDevices = ret;
        }
    }
}
