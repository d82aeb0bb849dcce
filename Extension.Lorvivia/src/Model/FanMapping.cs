/*
 * Decodes a 16-bit fan-capability word into the set of supported fan stages. For each supported
 * stage whose enum value is not 0, it also records the device value found in that stage's bit
 * field. The constructor calls HandleMapping for each stage in a fixed order, and that order is
 * also the order of SupportedStages and of the ToString output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Lorvivia.Localization;

namespace Extension.Lorvivia.Model
{
    public class FanMapping
    {
        private readonly List<FanStage> _supportedStages = new List<FanStage>();
        private readonly Dictionary<FanStage, ushort> _mapping = new Dictionary<FanStage, ushort>();
        public IEnumerable<FanStage> SupportedStages => _supportedStages;
        public FanStageControlMode FanStageControlMode { get; internal set; }
        

        /// <summary>
        /// Bit fields are Automatic bit 0, Min bits 1–3, Med bits 4–7 and Max bits 8–15. Example
        /// 0x0312: bit 0 is clear, so Automatic is absent; Min is 0x02&gt;&gt;1=1, Med is
        /// 0x10&gt;&gt;4=1 and Max is 0x0300&gt;&gt;8=3.
        /// </summary>
        public FanMapping(ushort rawData)
        {
            FanStageControlMode = FanStageControlMode.Step;
            HandleMapping(FanStage.Automatic, rawData, 0x0001, 0);
            HandleMapping(FanStage.Min, rawData, 0x000E, 1);
            HandleMapping(FanStage.Med, rawData, 0x00F0, 4);
            HandleMapping(FanStage.Max, rawData, 0xFF00, 8);
        }
        /// <summary>
        /// BitConverter uses the machine byte order and needs at least two bytes; with fewer it
        /// throws.
        /// </summary>
        public FanMapping(IEnumerable<byte> rawData) : this(BitConverter.ToUInt16(rawData.ToArray(), 0)){ }

        /// <summary>
        /// These two casts ignore the decoded mapping; they only convert between the enum and its
        /// underlying value.
        /// </summary>
        public byte GetRawValueForStage(FanStage fanStage)
        {
            return (byte)fanStage;
        }
        public FanStage GetFanStage(byte rawData)
        {
            return (FanStage)rawData;
        }

        public bool CheckIfStageIsSupported(FanStage fanStage)
        {
            return _supportedStages.Contains(fanStage);
        }

        /// <summary>
        /// A stage is supported when its field is non-zero; stages whose enum value is 0 are listed
        /// but never get a _mapping entry.
        /// </summary>
        private void HandleMapping(FanStage targetMapping, ushort rawData, int mask, int shift)
        {
            var deviceValue = (ushort)((rawData & mask) >> shift);
            if (deviceValue != 0) _supportedStages.Add(targetMapping);
            if (deviceValue != 0 && (int)targetMapping != 0)
                _mapping.Add(targetMapping, deviceValue);
        }

        /// <summary>
        /// Stages with enum value 0 show only their localized name, because they have no _mapping
        /// entry to index; other stages show name=value, for example Max=3.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", SupportedStages.Select(ss =>
            {
                var valueInEts = (int)ss == 0 ? string.Empty : $"={_mapping[ss]}";
                return $"{LocalizableStrings.Messages[ss.ToString()]}{valueInEts}";
            }));
        }
    }
}
