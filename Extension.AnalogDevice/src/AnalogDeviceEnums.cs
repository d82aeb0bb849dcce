/*
 * Declares the enumerations, string and integer constants, and small interfaces shared by the
 * analog-device extension. Enum members give names to raw codes; several enums set explicit,
 * sparse or aliased values, so a number read from the device maps to a named member only on an
 * exact match. The string constants are property and read keys, ReadDataCommandsIds holds numeric
 * read and write identifiers, and the interfaces cover building property names, setting channel
 * values and setting threshold limits against a ChannelConfiguration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.AnalogDevice
{
    /// <summary>
    /// Stored as a byte; 0 resets an existing exclusive access rather than granting one, while 1
    /// and 2 select direct and exclusive access.
    /// </summary>
    public enum AccessType : byte
    {
        ResetExistingExclusiveAccess = 0,
        DirectAccess = 1,
        ExclusiveAccess = 2,
    };

    public enum AnalogActiveRelayInputLevel
    {
        Closed,
        Open
    };

    /// <summary>
    /// A separate type from AnalogActiveRelayInputLevel above despite having the same members, so a
    /// value of one needs a cast to become the other.
    /// </summary>
    public enum AnalogActiveRelayInputlevel
    {
        Closed,
        Open
    };

    /// <summary>
    /// Description attributes carry the formula text for display; 0 means no operation and has no
    /// description.
    /// </summary>
    public enum AnalogArithmeticOperationType
    {
        ArithmeticOperationTypeNotUsed = 0,
        [Description("I1 + I2")]
        I1PlusI2 = 1,
        [Description("I1 - I2")]
        I1MinusI2 = 2,
        [Description("(I1 + I2) / 2")]
        AverageI1I2 = 3
    };

    public enum AnalogChannelIdentifier
    {
        ChannelA,
        ChannelB,
        ChannelC,
        ChannelD,
        ChannelE,
        ChannelF,
        ChannelG,
        ChannelH,
        ChannelI
    };

    /// <summary>
    /// Same layout as AnalogArithmeticOperationType: 0 is not used, and 1 to 3 carry their formula
    /// text in Description.
    /// </summary>
    public enum AnalogCompareOperationType
    {
        NotUsed = 0,
        [Description("I1 < I2")]
        I1SmallerThanI2 = 1,
        [Description("I1 > I2")]
        I1GreaterThanI2 = 2,
        [Description("I1 = I2")]
        I1EqualI2 = 3
    };

    public enum AnalogDSTActive
    {
        DSTInactive,
        DSTActive
    };

    public enum AnalogDetectedSensorType
    {
        WESA11,
        WESA21,
        WESA31,
        ADST_WESA,
        CombinedRainWind
    };

    /// <summary>
    /// String keys for configuration and data reads; ReadConfig and RdDevData hold the same text as
    /// PropertiesNames.ReadConfigOverviewPropertyName and PropertiesNames.RdDevData, so either
    /// constant matches the same key.
    /// </summary>
    public static class AnalogDeviceConsts
    {
        public const string ReadConfig = "ReadConfig";
        public const string SetConfig = "SetConfig";
        public const string ReadChannelConfig = "ReadChannelConfig";
        public const string ReadThresholdConfig = "ReadThresholdConfig";
        public const string ReadCalculationConfig = "ReadCalculationConfig";
        public const string ReadLogicConfig = "ReadLogicConfig";
        public const string RdDevData = "RdDevData";
        public const string RdDateTime = "RdDateTime";
        public const string RdTrsData = "RdTrsData";
        public const string RdGeoPosition = "RdGeoPosition";
        public const string RdLoggerConfig = "RdLoggerConfig";
        public const string ReadDateTimeConfig = "ReadDateTimeConfig";
    }

    /// <summary>
    /// FALSE is an alias of Ok and both are 0; Enum.ToString on that value may give either name, so
    /// compare values rather than names.
    /// </summary>
    public enum AnalogError
    {
        Ok,
        Error,
        FALSE = Ok
    };

    /// <summary>
    /// Thirteen members run in order from 0 to 12; going by the names, the power of ten is the
    /// value minus 6, so F10E3 (9) gives 10^3 and F10Eminus2 (4) gives 10^-2.
    /// </summary>
    public enum AnalogFactorOutputValue
    {
        F10Eminus6,
        F10Eminus5,
        F10Eminus4,
        F10Eminus3,
        F10Eminus2,
        F10Eminus1,
        F10Eminus0,
        F10E1,
        F10E2,
        F10E3,
        F10E4,
        F10E5,
        F10E6
    };

    public enum AnalogFunctiontype
    {
        Compare,
        Arithmetic
    };

    /// <summary>
    /// GPSDataUnavalable aliases Invalid at 0, so an unavailable fix and an invalid one are the
    /// same value.
    /// </summary>
    public enum AnalogGPSDataQuality
    {
        Invalid,
        Roughly,
        GPS2D,
        GPS3D,
        GPSRTKBase,
        GPSDataUnavalable = Invalid
    };

    /// <summary>
    /// The values 4, 16 and 64 are not consecutive, so a raw number maps to a named member only on
    /// an exact match.
    /// </summary>
    public enum AnalogInputFilterType
    {
        Low = 4,
        Mid = 16,
        High = 64
    };

    public enum AnalogInstanceUse
    {
        NotInUse,
        InUse
    };

    /// <summary>
    /// The 24 sensor families take 0 to 23; UserDefined jumps to 255, so 24 to 254 have no name.
    /// </summary>
    public enum AnalogKTYSensorType
    {
        KT100_110_130,
        KT210_230,
        KTY105_115_135,
        KTY106_1062_116_136_166_196,
        KTY107_117_137,
        KTY215_235,
        KTY216_236,
        KTY217_237,
        KTY81110_81120_81150,
        KTY82110_82120_82150,
        KTY81121_82121,
        KTY81122_82122,
        KTY81151_82151,
        KTY81152_82152,
        KTY81210_81220_81250,
        KTY82210_82220_82250,
        KTY81221_82221,
        KTY81222_82222,
        KTY81251_82251,
        KTY81252_82252,
        KTY83110_83120_83150,
        KTY83121,
        KTY83122,
        KTY83151,
        UserDefined = 255
    };

    /// <summary>
    /// NotUsed and Used alias No (0) and Yes (1), so use flags and yes/no flags share one type and
    /// one set of values.
    /// </summary>
    public enum AnalogNoYes
    {
        No,
        Yes,
        NotUsed = No,
        Used = Yes
    };

    /// <summary>
    /// Members count up from 0, so BIT32_FLOAT is 6. The two integer aliases reuse 3 and 4, BIT16
    /// and BIT32_INTEGER are set to 7 and 8, and the DPT 5.001 byte and Irrelevant sit at 254 and
    /// 255. Only two Description texts are non-empty.
    /// </summary>
    public enum AnalogObjectDataType
    {
        [Description("")] BIT1_UNSIGNED = 0,
        [Description("DPT 5.005")] BIT8_UNSIGNED,
        [Description("")] BIT8_SIGNED,
        [Description("")] BIT16_UNSIGNED,
        [Description("")] BIT16_SIGNED,
        [Description("")] BIT16_FLOAT,
        [Description("")] BIT32_FLOAT,
        BIT16_UNSIGNED_INTEGER = BIT16_UNSIGNED,
        BIT16_SIGNED_INTEGER = BIT16_SIGNED,
        BIT16 = 7,
        BIT32_INTEGER = 8,
        [Description("DPT 5.001")] BIT8_DPT_5001 = 254,
        Irrelevant = 255
    };

    /// <summary>
    /// Send modes run 0 to 4 in order; ThresholdConfiguration takes this from a whole byte, so byte
    /// values above 4 have no member.
    /// </summary>
    public enum AnalogObjectSendMode
    {
        SND_ON_REQUEST,
        SND_ON_CHANGE,
        SND_CYCLIC,
        SND_ON_CHG_AND_CYC,
        SND_ON_RESET
    };

    /// <summary>
    /// Analog1Bit is 0 and Analog8Bit is 1; ThresholdConfiguration reads this from a two-bit range,
    /// whose values 2 and 3 have no member.
    /// </summary>
    public enum AnalogObjectType
    {
        Analog1Bit, Analog8Bit
    };

    public enum AnalogProgress
    {
        Done,
        InProgress
    };

    /// <summary>
    /// 0 has no member, so a default AnalogSendType is unnamed; a ThresholdConfiguration built from
    /// a short array leaves its send types at that default.
    /// </summary>
    public enum AnalogSendType
    {
        Send1 = 1,
        Send0 = 2,
        SendNothing = 255
    };

    /// <summary>
    /// Codes run from 1 to 29 with 16 skipped and no member for 0; the same numbers can mean
    /// something else in Model.SignalType, as 13 and 17 do.
    /// </summary>
    public enum AnalogSignalType
    {
        Signal0_1v = 1,
        Signal0_5v = 2,
        Signal0_10v = 3,
        Signal1_10v = 4,
        Signal0_20ma = 5,
        Signal4_20ma = 6,
        Signal0_1000_ohm = 7,
        ContactLevelDetection = 8,
        Pt10050150c = 9,
        Pt100200800 = 10,
        ContactPulsCounter = 11,
        Pt1000 = 12,
        Kty2000_ohm = 13,
        Kty1000_ohm = 14,
        KtyUserDefined = 15,
        ThisValueIsNotAssigned = 17,
        DawnSensor = 18,
        Humidity = 19,
        Brightness = 20,
        AirPressure = 21,
        Intensity = 22,
        RainAmount = 23,
        RainOnOff = 24,
        TemperaturePt100 = 25,
        TemperatureOthers = 26,
        WindSpeed = 27,
        WindDirection = 28,
        OtherSensors = 29
    };

    public enum AnalogThresholdState
    {
        Undershot,
        Overshot
    };

    /// <summary>
    /// Members carry explicit, non-sequential values rather than seconds; a raw integer becomes a
    /// named interval only when it equals one of them exactly.
    /// </summary>
    public enum AnalogTime
    {
        Analog5s = 2251,
        Analog10s = 4501,
        Analog30s = 13501,
        Analog1min = 27001,
        Analog30min = 810002,
        Analog1h = 1620003,
        Analog6h = 9720011,
        Analog12h = 19440020,
        Analog24h = 38880040
    };

    public enum AnalogWireResistanceCompensation
    {
        No,
        ByWireLength,
        ByWireResistance
    };

    public enum DSTInputFormat
    {
        European,
        NorthAmerican,
        UserDefined
    };

    public enum Hemisphere
    {
        Northern,
        Southern
    };

    /// <summary>
    /// Channel, threshold, logger and instance numbers are byte sequences; the two
    /// CreatePropertiesNamesForChannels overloads differ only in whether the mapper receives the
    /// channel alone or the channel together with a threshold number.
    /// </summary>
    public interface IAnalogDevicePropertiesNamesGenerator
    {
        IEnumerable<byte> AnalogInputChannels { get; }
        IEnumerable<byte> AnalogOutputChannels { get; }
        IEnumerable<byte> Thresholds { get; }
        IEnumerable<byte> Loggers { get; }
        IEnumerable<byte> LoggersItems { get; }
        IEnumerable<byte> CalculationInstances { get; }
        IEnumerable<byte> LogicInstances { get; }

        IEnumerable<string> CreateLoggerConfigurationProperties();
        IEnumerable<string> CreatePropertiesNamesForChannels(IEnumerable<byte> channelsNumbers, Func<byte, string> channelToPropertyNameMapper);
        IEnumerable<string> CreatePropertiesNamesForChannels(IEnumerable<byte> channelsNumbers, Func<byte, byte, string> channelAndThresholdToPropertyNameMapper);
        string CreateReadThresholdConfigurationPropertyName(byte channelNumber, byte thresholdNumber);
        string CreateReadInputChannelConfigurationPropertyName(byte channelNumber);
        string CreateReadOutputChannelConfigurationPropertyName(byte channelNumber);
        string CreateReadCalculationConfigurationPropertyName(byte channelNumber);
        string CreateReadLogicConfigurationPropertyName(byte logicInstanceNumber);
        string CreateReadChanneldDataPropertyName(byte channelNumber);
        string CreateReadThresholdDataPropertyName(byte channelNumber, byte thresholdNumber);
        string CreateReadChannelPrioritiesPropertyName(byte channelNumber);

        IEnumerable<string> GetAllReadThresholdConfigurationProperties();
        IEnumerable<string> GetAllPidReadChannelConfigurationProperties();
    }

    public interface IAnalogDeviceValueSetter
    {
        void SetValue(byte channelIndex, object value, byte objectIndex);
        void ResetValue(byte channelIndex, byte objectIdx);
    }

    /// <summary>
    /// Both setters take the owning ChannelConfiguration, a threshold index and an int limit, which
    /// matches the int limits parsed by ThresholdConfiguration.
    /// </summary>
    public interface IThresholdValueSetter
    {
        void SetLowerThresholdValue(ChannelConfiguration channelConfiguration, byte thresholdIndex, int value);
        void SetUpperThresholdValue(ChannelConfiguration channelConfiguration, byte thresholdIndex, int value);
    }

    /// <summary>
    /// PtUnsignedChar holds an upper-case type tag, while the other constants hold command or
    /// property key text.
    /// </summary>
    public static class PropertiesNames
    {
        public const string PtUnsignedChar = "PT_UNSIGNED_CHAR";
        public const string ReadConfigOverviewPropertyName = "ReadConfig";
        public const string RdDevData = "RdDevData";
        public const string SetReadIdAndReadInputChannelConfiguration = "SetReadIdAndReadInputChannelConfiguration";
        public const string SetReadIdAndReadOutputChannelConfiguration = "SetReadIdAndReadOutputChannelConfiguration";
        public const string SetReadIdAndReadThresholdConfiguration = "SetReadIdAndReadThresholdConfiguration";
        public const string SetReadIdAndReadCalculationConfiguration = "SetReadIdAndReadCalculationConfiguration";
        public const string SetReadIdAndReadLogicConfiguration = "SetReadIdAndReadLogicConfiguration";
        public const string SetReadIdAndReadValveChannelConfiguration = "SetReadIdAndReadValveChannelConfiguration";
        public const string SetReadIdAndFanConfiguration = "SetReadIdAndFanConfiguration";
        public const string SetReadIdAndFanOrOutputConfiguration = "SetReadIdAndFanOrOutputConfiguration";
        public const string SetReadIdAndReadBinaryInputConfiguration = "SetReadInAndReadBinaryInputConfiguration";
        public const string SetReadIdAndReadFanData = "SetReadIdAndReadFanData";
        public const string SetReadIdAndReadOutputData = "SetReadIdAndReadOutputData";
        public const string SetReadIdAndReadValveChannelData = "SetReadIdAndReadValveChannelData";
        public const string SetReadIdAndReadBinaryInputChannelData = "SetReadIdAndReadBinaryInputChannelData";
        public const string SetReadIdAndReadChannelData = "SetReadIdAndReadChannelData";
        public const string SetReadIdAndReadThresholdData = "SetReadIdAndReadThresholdData";
        public const string SetReadIdAndReadChannelPriorities = "SetReadIdAndReadChannelPriorities";
    }
    /// <summary>
    /// Numeric read command identifiers plus one write identifier; RdDevData here is the int 11,
    /// while AnalogDeviceConsts.RdDevData is a string, so the two are not interchangeable.
    /// </summary>
    public static class ReadDataCommandsIds
    {
        public const int RdDevData = 11;
        public const int RdChData = 15;
        public const int RdChPrio = 16;
        public const int RdTrsData = 20;
        public const int RdCalcData = 25;
        public const int RdLogicData = 30;
        public const int RdDateTime = 35;
        public const int RdGeoPosition = 36;
        public const int RdLoggerData = 37;

        public const int WrSetValue = 50;
    }

    /// <summary>
    /// ExternalTrigger is 0, so a default StoreCycle stores on an outside trigger rather than on a
    /// timer.
    /// </summary>
    public enum StoreCycle
    {
        ExternalTrigger,
        Every10Minutes,
        Every30Minutes,
        Every60Minutes
    }

    public enum StoreValueType
    {
        ActualValue,
        MinimumValue,
        MaximumValue,
        AverageValue
    }

    /// <summary>
    /// UTC is 0, so an uninitialised TimeFormat reads as UTC.
    /// </summary>
    public enum TimeFormat
    {
        UTC,
        NormalTime,
        DaylightSavingTime,
        MEZ_MESZ
    }
}
