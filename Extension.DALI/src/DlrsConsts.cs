/*
 * Holds the shared vocabulary for the lighting gateway: string keys for device properties and
 * commands, format patterns that build per-group and per-channel keys, default setting values,
 * numeric limits, and status and timeout codes. Static helpers expand the patterns into key lists
 * for a given count. Fixed arrays collect keys by purpose, such as those available in simulation
 * mode or those tied to the light sensor. All arrays and lists are built once, when the type is
 * first used. Callers take property names from here instead of writing the strings out themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Communication;

namespace Extension.DALI
{
    public static class DlrsConsts
    {
        public const Int32 NumberOfBlockedRefreshesOnSwitch = 3;
        public const Int32 MaxNoOfGroups = 16;
        public const Int32 MaxNoOSlaves = 64;
        /// <summary>DALI fade times in seconds by fade-time code (code n above 0 is 0.5 * sqrt(2^n)).</summary>
        public static readonly double[] FadeTimes = Enumerable.Range(0, 16).Select(n => n == 0 ? 0 : Math.Round(0.5 * Math.Sqrt(Math.Pow(2, n)), 1)).ToArray();
        /// <summary>Flashing periods in seconds by flashing-period code.</summary>
        public static readonly double[] FlashingPeriods = { 0.5, 1, 2, 4 };
        public const Int32 NumberOfItemsInStatusResponse = 7;
        /// <summary>
        /// For the plain keys that follow, each string's text is exactly its constant's name, so
        /// the constant and the raw key can be searched for interchangeably.
        /// </summary>
        public const string UsedAddress = "UsedAddress";
        public const string LampFailures = "LampFailures";
        public const string SlaveFailures = "SlaveFailures";
        public const string SwitchAddress = "SwitchAddress";
        public const string AddGroup = "AddGroup";
        public const string RemoveGroup = "RemoveGroup";
        public const string DeviceConfiguration = "DeviceConfiguration";
        public const string SelectAddress = "SelectAddress";
        public const string SelectGroup = "SelectGroup";
        public const string SlaveOnOff = "SlaveOnOff";
        public const string SlaveCompare = "SlaveCompare";
        public const string SearchSlaves = "SearchSlaves";
        public const string SlaveConflict = "SlaveConflict";
        /// <summary>
        /// The 0 and 8 suffixes mark two sets of three keys; GetNewAllTabProperties always returns
        /// the 0 set and adds the 8 set only when there are 16 groups.
        /// </summary>
        public const string KNXGroupLevel0 = "KNXGroupLevel0";
        public const string KNXGroupConfig0 = "KNXGroupConfig0";
        public const string KNXGroupStatus0 = "KNXGroupStatus0";
        public const string KNXGroupLevel8 = "KNXGroupLevel8";
        public const string KNXGroupConfig8 = "KNXGroupConfig8";
        public const string KNXGroupStatus8 = "KNXGroupStatus8";
        public const string SolveConflicts = "SolveConflicts";
        public const string SetDimmingMode = "SetDimmingMode";
        public const string ResetBallast = "ResetBallast";
        public const string StartNewAddressing = "StartNewAddressing";
        public const string ConfigurationCommand = "ConfigurationCommand";
        public const string EmergencyCapable = "EmergencyCapable";
        public const string KNXGroupFunctionActivate = "KNXGroupFunctionActivate";
        public const string KNXGroupStaircaseActivate = "KNXGroupStaircaseActivate";
        public const string SetKNXGroupLevel = "SetKNXGroupLevel";
        public const string SetEmergencyLevel = "SetEmergencyLevel";
        public const string SetCentralValue = "SetCentralValue";
        public const string SetChannelValue = "SetChannelValue";
        public const string EmergencyTest = "EmergencyTest";
        public const string EmergencyTestResult = "EmergencyTestResult";
        public const string EmergencyTestStatus = "EmergencyTestStatus";
        public const string ControlSlaveOffsetActivate = "ControlSlaveOffsetActivate";
        public const string SetControlSlaveOffset = "SetControlSlaveOffset";
        public const string ReadMemory = "ReadMemory";
        public const string AutomaticAddressing = "AutomaticAddressing";
        public const string EcuVersion = "EcuVersion";

        /// <summary>
        /// Composite format with one index, so group 3 gives G3Name; GetGroupNames fills it from 0
        /// upward.
        /// </summary>
        public const string GroupNamePattern = "G{0}Name";
        public const string CheckWorkInProgress = "CheckWorkInProgress";

        /// <summary>
        /// One-index patterns: SlavesInGroup{0} with 2 gives SlavesInGroup2, and
        /// ControlStatusPattern is filled by GetControlStatusProperty.
        /// </summary>
        public const string SlavesInGroupPattern = "SlavesInGroup{0}";
        public const string EmergencyLevelPattern = "EmergencyLevel{0}";
        public const string EmergencyCapabilitiesPattern = "EmergencyCapabilities{0}";
        public const string EmergencyTestStatusPattern = "EmergencyTestStatus{0}";
        public const string ControlStatusPattern = "ControlStatus{0}";

        public const string CurrentFunction = "CurrentFunction";
        public const string LightControl = "LightControl";
        public const string SlaveControl = "SlaveControl";
        public const string StairControl = "StairControl";
        public const string BrightnessValue = "BrightnessValue";
        public const string SensorValue = "SensorValue";
        public const string SensorAmplification = "SensorAmplification";
        public const string SwitchOnOff = "SwitchOnOff";
        public const string CurrentCalculatedSetPoint = "CurrentCalculatedSetPoint";
        public const string CurrentSetPoint = "CurrentSetPoint";
        public const string DayLightCompensationFactor = "DayLightCompensationFactor";
        public const string SetPoint = "SetPoint";

        /// <summary>
        /// Unlike the keys above, this constant's text (Emergency) is not its own name.
        /// </summary>
        public const string EmergencyGroup = "Emergency";

        /// <summary>
        /// Uses SlavesOnChannelInGroupPattern and SlaveConflictsNamePattern, which are declared
        /// further down; because they are constants, they are fixed at compile time and their later
        /// position does not matter. The list covers SlavesInGroup0 to SlavesInGroup7 only, channel
        /// keys for groups 2, 4 and 7 on channels 0 and 1 (for example Ch1G4Devices), and the
        /// conflict keys Ch0DeviceConflicts and Ch1DeviceConflicts.
        /// </summary>
        public static readonly List<string> PropertiesSupportedInSimulationMode = new List<string>
        {
            string.Format(SlavesInGroupPattern, 0),
            string.Format(SlavesInGroupPattern, 1),
            string.Format(SlavesInGroupPattern, 2),
            string.Format(SlavesInGroupPattern, 3),
            string.Format(SlavesInGroupPattern, 4),
            string.Format(SlavesInGroupPattern, 5),
            string.Format(SlavesInGroupPattern, 6),
            string.Format(SlavesInGroupPattern, 7),

            string.Format(SlavesOnChannelInGroupPattern, 0, 2),
            string.Format(SlavesOnChannelInGroupPattern, 0, 4),
            string.Format(SlavesOnChannelInGroupPattern, 0, 7),

            string.Format(SlavesOnChannelInGroupPattern, 1, 2),
            string.Format(SlavesOnChannelInGroupPattern, 1, 4),
            string.Format(SlavesOnChannelInGroupPattern, 1, 7),

            Command.EMERGENCY_LEVEL.CreatePropertyName(0x00),
            Command.EMERGENCY_LEVEL.CreatePropertyName(0x01),
            Command.EMERGENCY_CAPABILITIES.CreatePropertyName(0x00),

            string.Format(SlaveConflictsNamePattern, 0),
            string.Format(SlaveConflictsNamePattern, 1),

            UsedAddress,
            SlaveFailures,
            LampFailures,
            SlaveCompare,
            SlaveConflict,
            EmergencyCapable,
            SlaveOnOff
        };
        /// <summary>
        /// Gives Dali, DaliSlaveOnOff, EmergencyCapable and DeviceConfiguration;
        /// DaliSlaveOnOffGroup is a constant, so it can be used here before its declaration.
        /// </summary>
        public static readonly string[] DaliGroups =
        {
            "Dali",
            DaliSlaveOnOffGroup,
            EmergencyCapable,
            DeviceConfiguration
        };

        /// <summary>
        /// A second All tab key set, built from light controller keys instead of the KNX group keys
        /// that GetNewAllTabProperties returns.
        /// </summary>
        public static readonly string[] OldAllTabProperties = { BrightnessValue, SlaveControl, StairControl, SensorValue };

        private static readonly List<string> NewAllTabProperties0 = new List<string>
        {
            KNXGroupLevel0,
            KNXGroupConfig0,
            KNXGroupStatus0,
        };

        private static readonly string[] NewAllTabProperties8 =
            {
                KNXGroupLevel8,
                KNXGroupConfig8,
                KNXGroupStatus8
            };

        /// <summary>
        /// Without 16 groups it returns the private NewAllTabProperties0 list itself, so a caller
        /// that changes the result changes what every later call returns. With 16 groups it builds
        /// a new six-item list each time: the three 0 keys followed by the three 8 keys.
        /// </summary>
        public static List<string> GetNewAllTabProperties(bool has16Groups)
        {
            if (!has16Groups)
            {
                return NewAllTabProperties0;
            }

            return NewAllTabProperties0.Concat(NewAllTabProperties8).ToList();
        }

        /// <summary>
        /// Produces SlavesInGroup0 up to count minus one, so count 3 gives SlavesInGroup0,
        /// SlavesInGroup1 and SlavesInGroup2. Count 0 gives an empty list, and a negative count
        /// makes Enumerable.Range throw ArgumentOutOfRangeException.
        /// </summary>
        public static List<string> GetSlavesInGroup(int count)
        {
            return Enumerable.Range(0, count)
                .Select(i => string.Format(SlavesInGroupPattern, i)).ToList();
        }

        /// <summary>
        /// Works the same way with G{0}Name, so count 2 gives G0Name and G1Name; the same empty and
        /// negative rules apply.
        /// </summary>
        public static List<string> GetGroupNames(int count)
        {
            return Enumerable.Range(0, count)
                .Select(i => string.Format(GroupNamePattern, i)).ToList();
        }

        /// <summary>
        /// Mixes constants with three literal keys; PropertiesNotRelatedToLightSensor below lists
        /// the control keys that do not depend on the sensor.
        /// </summary>
        public static readonly string[] PropertiesRelatedToLightSensor =
            {
                DlrsConsts.SensorAmplification,
                DlrsConsts.SensorValue,
                DlrsConsts.LightControl,
                DlrsConsts.CurrentSetPoint,
                DlrsConsts.SetPoint,
                DlrsConsts.CurrentCalculatedSetPoint,
                DlrsConsts.DayLightCompensationFactor,
                "ArtificialLight",
                "DayLight",
                "LightCalibration"
            };
        public static readonly string[] PropertiesNotRelatedToLightSensor =
            {
                DlrsConsts.SwitchOnOff,
                "RelativeDimming",
                DlrsConsts.BrightnessValue,
                DlrsConsts.StairControl,
                DlrsConsts.SlaveControl
            };

        /// <summary>
        /// Id 5 gives ControlStatus5; any int is accepted, negatives included, with no range check.
        /// </summary>
        public static string GetControlStatusProperty(int id)
        {
            return string.Format(ControlStatusPattern, id);
        }

        public static readonly int[] InformationRequestCommands =
            {
                7,
                8,
                14
            };

        public const double GroupNameMaxWidth = 85d;

        /// <summary>
        /// The status codes 125 to 129 are distinct and consecutive; CommandUnknown is the highest
        /// value even though it is declared before the other two command codes.
        /// </summary>
        public const Int32 WorkInProgressLong = 125;

        public const int WorkInProgress = 126;

        public const Int32 CommandUnknown = 129;
        public const int CommandIdle = 127;
        public const int CommandReceived = 128;

        public const int NotAcceptableFailLevel = 3;

        /// <summary>
        /// The work-in-progress timeout is five times the ordinary command timeout, 300 against 60.
        /// </summary>
        public const Int32 WorkInProgressCommandTimeout = 300;
        public const Int32 CommandTimeout = 60;

        /// <summary>
        /// Positions 0 to 3 give one distinct index to each configuration item.
        /// </summary>
        public const Int32 IsInitializedConfigurationPosition = 0;
        public const Int32 ChannelConfigurationPosition = 1;
        public const Int32 CommunicationModeConfigurationPosition = 2;
        public const Int32 DeviceConfigurationPosition = 3;

        /// <summary>
        /// Two alternative communication modes, valued 0 and 1.
        /// </summary>
        public const Int32 CommunicationTwoSteps = 0;
        public const Int32 CommunicationFourSteps = 1;

        /// <summary>
        /// Each setting key is followed by its default value; the dimming mode default is stored as
        /// text, not as an enum value.
        /// </summary>
        public const string DaliDimmingMode = "Dali dimming mode";
        public const string DefaultDimmingMode = "DimmingMode.Switching";

        public const string BrightnessLevelUnselected = "Dali brightness level unselected";
        public const byte DefaultBrightnessLevelUnselected = 0; // 0 means OFF in switching mode

        public const string EmergencyConverterSelectionMode = "DaliEmergencyConverterSelectionMode";

        public const string BrightnessLevelSelected = "Dali brightness level selected";
        public const byte DefaultBrightnessLevelSelected = 255; // 255 means ON in switching mode

        public const string DaliDimmingSpeed = "Dali dimming speed";
        public const byte DefaultFadeTime = 4;

        public const string DaliFlashPeriod = "Dali flash period";
        public const byte DefaultFlashingPeriod = 2;

        public const string DaliSelectedGoMobileNetworkInterface = "DaliSelectedGoMobileNetworkInterface";

        /// <summary>
        /// Channel patterns take the channel first, so Ch{0}G{1}Devices with 1 and 7 gives
        /// Ch1G7Devices, and ChannelSearchSlaves with 0 gives Ch0SearchSlaves.
        /// </summary>
        public const string SlaveConflictsNamePattern = "Ch{0}DeviceConflicts";
        public const string SlavesOnChannelInGroupPattern = "Ch{0}G{1}Devices";
        public const string ChannelSearchSlaves = "Ch{0}SearchSlaves";

        public const string DaliSlaveOnOffGroup = "DaliSlaveOnOff";
    }
}
