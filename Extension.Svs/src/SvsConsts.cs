/*
 * Shared constants of the extension: property keys, counter and diagnostics sizes, help-file name
 * patterns, plot colours and caption keys for telegram types.
 */
using System.Collections.Generic;

namespace lanleLor.Svs
{
    public static class SvsConsts
    {
        /// <summary>
        /// Eight telegram kinds. RowCaptions gives each of them a caption key, and
        /// NoOfDiagnosticsRows has the same count.
        /// </summary>
        public enum SvsTelegramTypes
        {
            InAck,
            Busy,
            NoAck,
            Ack,
            IllegalAck,
            FrameError,
            TelegramError,
            ExtendedFrames
        }

        /// <summary>
        /// nameof makes each key's value equal to its identifier, so renaming a constant also
        /// changes the key string it carries.
        /// </summary>
        public const string BusVoltageValue = nameof(BusVoltageValue);
        public const string BusCurrentL1Value = nameof(BusCurrentL1Value);
        public const string AuxiliaryContentL2Value = nameof(AuxiliaryContentL2Value);
        public const string TotalCurrent = nameof(TotalCurrent);
        public const string CounterValues = nameof(CounterValues);
        public const string CounterValues12 = nameof(CounterValues12);
        public const string CounterValues34 = nameof(CounterValues34);
        public const string CounterValues56 = nameof(CounterValues56);
        public const string CounterValues78 = nameof(CounterValues78);
        public const string CounterValues12Write = nameof(CounterValues12Write);
        public const string CounterValues34Write = nameof(CounterValues34Write);
        public const string CounterValues56Write = nameof(CounterValues56Write);
        public const string CounterValues78Write = nameof(CounterValues78Write);


        public const string ReadTimeVariables = nameof(ReadTimeVariables);
        public const string ReadStorage = nameof(ReadStorage);
        /// <summary>
        /// Format pattern for string formatting: string.Format with 3 gives ReadStorage3.
        /// </summary>
        public const string ReadStoragePattern = "ReadStorage{0}";
        public const string CounterLastHour1 = nameof(CounterLastHour1);
        public const string CounterLastHour2 = nameof(CounterLastHour2);
        public const string ReadOperationVariables = nameof(ReadOperationVariables);
        public const string ReadStatusValues = nameof(ReadStatusValues);

        /// <summary>
        /// Property group name; Svs30320Extension removes every property in this group from its
        /// DeviceInfo.
        /// </summary>
        public const string Only640 = nameof(Only640);
        public const int BufferLength = 8;
        public const int LastMinutesMax = 64;

        public const int LimitForReadFailures = 4;

        public const int NoOfDiagnosticsRows = 8;

        /// <summary>
        /// Only these two property keys are listed for simulation mode.
        /// </summary>
        public static readonly List<string> PropertiesSupportedInSimulationMode = new List<string>
        {
            BusVoltageValue,
            BusCurrentL1Value
        };

        /// <summary>
        /// Help resource name patterns with a {0} placeholder. SvsExtensionViewModel uses index 0
        /// for the 320 model and index 1 for the 640 model.
        /// </summary>
        public static readonly string[] HelpFilesPattern =
        {
            "lanleLor.Svs.Help.SVSHelp_{0}-Device_320.html",
            "lanleLor.Svs.Help.SVSHelp_{0}-Device_640.html",
            "lanleLor.Svs.Help.SVSHelp_{0}-Communication.html"
        };

        /// <summary>
        /// Eight colour values stored as unsigned integers.
        /// </summary>
        public static uint[] PlotColors = new uint[]
        {
            0x9AB200FF,
            0x9AFF0000,
            0x9AFF6A00,
            0x9A00DD41,
            0x9A0094FF,
            0x9A0026FF,
            0x9A404040,
            0x90000000,
        };

        /// <summary>
        /// Covers every SvsTelegramTypes member, so a lookup by any enum value finds an entry.
        /// </summary>
        public static readonly Dictionary<SvsTelegramTypes, string> RowCaptions = new Dictionary<SvsTelegramTypes, string>
        {
            {SvsTelegramTypes.InAck, "CS_INACK"},
            {SvsTelegramTypes.Busy, "CS_BUSY"},
            {SvsTelegramTypes.NoAck, "CSNoACK"},
            {SvsTelegramTypes.Ack, "CS_ACK"},
            {SvsTelegramTypes.IllegalAck, "CSIllegalACK"},
            {SvsTelegramTypes.FrameError, "CSFrameError"},
            {SvsTelegramTypes.TelegramError, "CSTelegramError"},
            {SvsTelegramTypes.ExtendedFrames, "CSExtendedFrames"},
        };
    }
}
