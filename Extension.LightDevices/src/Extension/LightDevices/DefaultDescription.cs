/*
 * Holds the static catalogue of light devices the extension recognizes and resolves a device name
 * plus an application version to one LightDeviceDescription. Each DeviceDescription entry pairs
 * name, range and DeviceType identifiers with one application description that sets its DALI,
 * light-controller and AllView capabilities. FindDescription scans SupportedDevices in list order,
 * accepts a match on any of the three name properties, then hands the version lookup to the
 * matched entry. A missing device and a missing version end in the same localized
 * ArgumentException, so callers get either a description or an exception, never null.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.LightDevices
{
    /// <summary>
    /// Static, so SupportedDevices and FindDescription are shared by every caller without creating
    /// an instance.
    /// </summary>
    public static class DefaultDescription
    {
        /// <summary>
        /// Range name used as ProductRangeName by one entry in this list, the controller with eight
        /// sensors and sixteen groups.
        /// </summary>
        public const string DLRS = "DLR/S";

        /// <summary>
        /// Range name used as ProductRangeName by one entry in this list, the controller with four
        /// sensors and eight groups.
        /// </summary>
        public const string DLRA = "DLR/A";

        /// <summary>
        /// Range name used as ProductRangeName by the last two entries in this list, which are also
        /// the only ones with IsDali false and no DaliParams.
        /// </summary>
        public const string TALMEVIO = "LR/S";

        /// <summary>
        /// Order matters: FindDescription takes the first entry whose DeviceName, JaegerDeviceName
        /// or MelvetoDeviceName equals the requested name, so a name repeated across entries
        /// resolves to the earlier one. Each of the nine entries carries exactly one
        /// LightDeviceDescription in SupportedApplications, and only the first entry sets
        /// MelvetoDeviceName.
        /// </summary>
        public static List<DeviceDescription> SupportedDevices = new List<DeviceDescription>()
        {
            #region DGS

            new DeviceDescription()
            {
                // The first two entries differ only in their names, DeviceType, the Melveto name
                // fields that only the first has, and NumberOfOutputs (1 here, 2 in the next);
                // their capability blocks are otherwise identical.
                ProductRangeName = "DG/S",
                DeviceName = "DG/S 1.64.1.1",
                JaegerDeviceName = "6197/45",
                JaegerProductRangeName = "6197",
                MelvetoDeviceName = "01542",
                MelvetoProductRangeName = "01542",
                DeviceType = 0xA0AA,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Marked as new-generation DALI with emergency-light support and accepts
                        // application versions 1.0, 1.1 and 1.2; firmware is gated through
                        // DeviceDescription.SupportedFrom(1, 7), while RequestEmergencyCapable
                        // uses AlwaysSupported instead of a version gate.
                        IsDali = true,
                        IsDaliNewGeneration = true,
                        IsLightController = false,
                        HasAllView = true,
                        HasEmergencyLight = true,
                        SupportedApplicationVersions = new Version[] { new Version(1, 0), new Version(1, 1), new Version(1, 2)},
                        IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                        NumberOfGroups = 16,
                        HasDALIFirmware = true,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = true,
                            HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported,
                            HasSequence = true,
                            HasLightController = false,
                        },
                        DaliParams = new DaliDeviceParams()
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
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = "DG/S",
                DeviceName = "DG/S 2.64.1.1",
                JaegerDeviceName = "6197/46",
                JaegerProductRangeName = "6197",
                DeviceType = 0xA0AB,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Same block as the previous entry except NumberOfOutputs = 2, which with
                        // BallastsPerOutput = 64 gives 2 × 64 = 128 ballasts in total across the
                        // outputs.
                        IsDali = true,
                        IsDaliNewGeneration = true,
                        IsLightController = false,
                        HasAllView = true,
                        HasEmergencyLight = true,
                        SupportedApplicationVersions = new Version[] { new Version(1, 0), new Version(1, 1), new Version(1, 2)},
                        IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                        NumberOfGroups = 16,
                        HasDALIFirmware = true,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = true,
                            HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported,
                            HasSequence = true,
                            HasLightController = false,
                        },
                        DaliParams = new DaliDeviceParams()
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
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = "DGN/S",
                DeviceName = "DGN/S 1.16.1",
                JaegerDeviceName = "DGN/S 1.16.1",
                JaegerProductRangeName = "DGN/S",
                DeviceType = 0xA076,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Leaves IsDaliNewGeneration unset, so it keeps whatever default
                        // LightDeviceDescription gives it, and accepts only application versions
                        // 1.0 and 1.1; the rest matches the first entry, including one output of
                        // 64 ballasts. Its DeviceName and JaegerDeviceName hold the same string,
                        // so either name comparison lands on this entry.
                        IsDali = true,
                        IsLightController = false,
                        HasAllView = true,
                        HasEmergencyLight = true,
                        SupportedApplicationVersions = new Version[] { new Version(1, 0), new Version(1, 1) },
                        IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 7),
                        NumberOfGroups = 16,
                        HasDALIFirmware = true,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = true,
                            HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported,
                            HasSequence = true,
                            HasLightController = false,
                        },
                        DaliParams = new DaliDeviceParams()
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
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = "DG/S",
                DeviceName = "DG/S 1.1",
                JaegerDeviceName = "6197/41",
                JaegerProductRangeName = "6197",
                DeviceType = 0xA019,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // The only entry with HasAllView false and IsDgs11 true: zero groups, an
                        // empty AllViewParams initializer, IsOldCommunicationModel set, reset,
                        // dimming-mode and property-219 capabilities off, emergency requests
                        // NeverSupported, StartNewAddressingCapable left unset, and no firmware
                        // gate since it uses AlwaysSupported.
                        IsDali = true,
                        IsLightController = false,
                        HasAllView = false,
                        NumberOfGroups = 0,
                        SupportedApplicationVersions = new Version[] { new Version(1, 1), new Version(1, 2)},
                        IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                        AllViewParams = new AllViewParams()
                        {
                        },
                        DaliParams = new DaliDeviceParams()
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
                            RequestEmergencyCapable = DeviceDescription.NeverSupported,
                        }
                    }
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = "DG/S",
                DeviceName = "DG/S 1.16.1",
                JaegerDeviceName = "6197/44",
                JaegerProductRangeName = "6197",
                DeviceType = 0xA057,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Accepts application version 1.3 alone and gates firmware with
                        // SupportedFrom(1, 8), the highest gate in this list; it pairs
                        // IsOldCommunicationModel with ResetBallastsCapable, is the only entry
                        // with OverlappingGroupsCapable true, and alone sets
                        // IsDGS1161DevicePropertiesDefinition and IsSetCentralValueSupported.
                        IsDali = true,
                        IsLightController = false,
                        HasAllView = true,
                        NumberOfGroups = 16,
                        SupportedApplicationVersions = new Version[] { new Version(1, 3)},
                        IsFirmwareSupported = DeviceDescription.SupportedFrom(1, 8),
                        HasDALIFirmware = true,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = true,
                            HasEditablePropertiesInConfigurationMode = DeviceDescription.AlwaysSupported,
                            HasSequence = true,
                            HasLightController = false,
                        },
                        DaliParams = new DaliDeviceParams()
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
                            RequestEmergencyCapable = DeviceDescription.NeverSupported,
                            StartNewAddressingCapable = true,
                            IsDGS1161DevicePropertiesDefinition = true,
                            IsSetCentralValueSupported = false
                        }
                    }
                }
            },

            #endregion DGS

            #region DLRS

            new DeviceDescription()
            {
                ProductRangeName = DLRS,
                DeviceName = "DLR/S 8.16.1M",
                JaegerDeviceName = "6197/43",
                JaegerProductRangeName = "6197",
                DeviceType = 0xA058,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // First light-controller entry: it adds LightControllerParams with eight
                        // sensors and sets HasLightController in AllViewParams to match
                        // IsLightController, turns SupportsNewProperties and HasSequence off, and,
                        // like the next entry, sets HasDeviceStatus, which no other entry does.
                        // Emergency requests are NeverSupported here.
                        IsDali = true,
                        IsLightController = true,
                        HasAllView = true,
                        SupportedApplicationVersions = new Version[] { new Version(1, 4)},
                        IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                        NumberOfGroups = 16,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = false,
                            HasSequence = false,
                            HasLightController = true,
                        },
                        LightControllerParams = new LightControllerDeviceParams()
                        {
                            NumberOfSensors = 8,
                            HasDifferentLightCalibrationLogic = true,
                            HasOffsetGroups = false
                        },
                        DaliParams = new DaliDeviceParams()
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
                            RequestEmergencyCapable = DeviceDescription.NeverSupported,
                            StartNewAddressingCapable = true,
                            HasDeviceStatus = true
                        }
                    }
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = DLRA,
                DeviceName = "DLR/A 4.8.1.1",
                JaegerDeviceName = "6174/40",
                JaegerProductRangeName = "6174",
                DeviceType = 0xA071,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Same shape as the previous controller entry but with eight groups, four
                        // sensors and RequestEmergencyCapable set to AlwaysSupported instead of
                        // NeverSupported.
                        IsDali = true,
                        IsLightController = true,
                        HasAllView = true,
                        NumberOfGroups = 8,
                        SupportedApplicationVersions = new Version[] { new Version(1, 4)},
                        IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = true,
                            SupportsNewProperties = false,
                            HasSequence = false,
                            HasLightController = true,
                        },
                        LightControllerParams = new LightControllerDeviceParams()
                        {
                            NumberOfSensors = 4,
                            HasDifferentLightCalibrationLogic = true,
                            HasOffsetGroups = false
                        },
                        DaliParams = new DaliDeviceParams()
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
                            HasDeviceStatus = true
                        }
                    }
                }
            },

            #endregion DLRS

            #region TALMEVIO

            new DeviceDescription()
            {
                ProductRangeName = TALMEVIO,
                DeviceName = "LR/S 2.16.1",
                JaegerDeviceName = "6197/20",
                JaegerProductRangeName = "6197",
                DeviceType = 0xA049,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Non-DALI entry, so it carries no DaliParams and its
                        // LightControllerParams set only NumberOfSensors; groups and sensors are
                        // both two, AllView has no group names, and versions 1.1 and 1.2 are
                        // accepted with no firmware gate.
                        IsDali = false,
                        HasAllView = true,
                        IsLightController = true,
                        NumberOfGroups = 2,
                        LightControllerParams = new LightControllerDeviceParams()
                        {
                            NumberOfSensors = 2
                        },
                        SupportedApplicationVersions = new Version[] { new Version(1, 1), new Version(1, 2)},
                        IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = false,
                            SupportsNewProperties = false,
                            HasSequence = false,
                            HasLightController = true
                        }
                    }
                }
            },
            new DeviceDescription()
            {
                ProductRangeName = TALMEVIO,
                DeviceName = "LR/S 4.16.1",
                // No Jaeger name available.
                // No Melveto name available.
                DeviceType = 0xA050,
                SupportedApplications = new LightDeviceDescription[]
                {
                    new LightDeviceDescription()
                    {
                        // Twin of the previous entry with four groups and four sensors; with no
                        // Jaeger or Melveto name it can only be found through its DeviceName.
                        IsDali = false,
                        IsLightController = true,
                        HasAllView = true,
                        NumberOfGroups = 4,
                        LightControllerParams = new LightControllerDeviceParams()
                        {
                            NumberOfSensors = 4
                        },
                        SupportedApplicationVersions = new Version[] { new Version(1, 1), new Version(1, 2)},
                        IsFirmwareSupported = DeviceDescription.AlwaysSupported,
                        AllViewParams = new AllViewParams()
                        {
                            HasGroupName = false,
                            SupportsNewProperties = false,
                            HasSequence = false,
                            HasLightController = true
                        }
                    }
                }
            }
            #endregion
        };

        /// <summary>
        /// Resolves a device name and an application version to one application description,
        /// throwing rather than returning null, so callers need no null check on the result.
        /// </summary>
        public static LightDeviceDescription FindDescription(string deviceName, Version applicationVersion)
        {
            // Compares the requested name with all three name properties, so passing the
            // JaegerDeviceName of the second entry returns that entry just as its DeviceName
            // would; only the first match is used, so list order decides duplicates.
            var deviceDescription = SupportedDevices.FirstOrDefault(i => i.DeviceName == deviceName || i.JaegerDeviceName == deviceName || i.MelvetoDeviceName == deviceName);
            // Starts null so a device that is not found falls through to the same exception as an
            // unsupported version.
            LightDeviceDescription appDescription = null;

            if (deviceDescription != null)
            {
                // Version matching is left to the matched entry; a null result here means the
                // device is known but the requested version is not.
                appDescription = deviceDescription.FindDescription(applicationVersion);
            }

            // One message covers both failures, so a caller cannot tell an unknown device from an
            // unsupported version by the exception alone.
            if (appDescription == null)
                throw new ArgumentException(LocalizableStrings.Messages["FirmwareVersionError"].ToString());

            return appDescription;
        }
    }
}
