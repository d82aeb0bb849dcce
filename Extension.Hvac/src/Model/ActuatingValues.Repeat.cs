/*
 * Decodes an actuating-value frame into four stage bytes, three alarm flags and a percent string
 * for each stage. All parsing happens in Fill, so the data constructor and a later Fill call give
 * the same values. Channel and DeviceIndex are get-only and can be set only by the data
 * constructor.
 */
using System;

namespace Extension.Hvac.Model
{
    public class ActuatingValues
    {
        #region Properties

        public byte Channel { get; }

        public byte DeviceIndex { get; }

        public byte ActuatingValueHeatingBasicStage { get; private set; }

        public byte ActuatingValueCoolingBasicStage { get; private set; }

        public byte ActuatingValueHeatingAdditionalStage { get; private set; }

        public byte ActuatingValueCoolingAdditionalStage { get; private set; }

        public bool WindowOpen { get; private set; }

        public bool DevPointAlaram { get; private set; }

        public bool LevelAlarm { get; private set; }

        public string ActuatingValueHeatingBasicStageRendered { get; private set; }

        public string ActuatingValueCoolingBasicStageRendered { get; private set; }

        public string ActuatingValueHeatingAdditionalStageRendered { get; private set; }

        public string ActuatingValueCoolingAdditionalStageRendered { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Leaves Channel and DeviceIndex at 0 for good, and every Rendered string null until Fill
        /// receives a long enough array.
        /// </summary>
        public ActuatingValues()
        {

        }

        public ActuatingValues(byte channel, byte deviceIndex, byte[] rawData)
        {
            Channel = channel;
            DeviceIndex = deviceIndex;
            Fill(rawData);
        }

        #endregion Constructor

        public void Fill(byte[] rawData)
        {
            // Arrays shorter than six bytes are ignored entirely, so any earlier values stay in
            // place; byte 0 is never read.
            if (rawData is null || rawData.Length < 6)
                return;
            ActuatingValueHeatingBasicStage = rawData[1];
            ActuatingValueCoolingBasicStage = rawData[2];
            ActuatingValueHeatingAdditionalStage = rawData[3];
            ActuatingValueCoolingAdditionalStage = rawData[4];
            // Byte 5 holds the flags: bit 0 is window open, bit 1 is DevPointAlaram and bit 2 is
            // level alarm; the other bits are not read.
            WindowOpen = (rawData[5] & 0x01) == 0x01;
            DevPointAlaram = (rawData[5] & 0x02) == 0x02;
            LevelAlarm = (rawData[5] & 0x04) == 0x04;
            ActuatingValueHeatingBasicStageRendered = RenderToPercents(ActuatingValueHeatingBasicStage);
            ActuatingValueCoolingBasicStageRendered = RenderToPercents(ActuatingValueCoolingBasicStage);
            ActuatingValueHeatingAdditionalStageRendered = RenderToPercents(ActuatingValueHeatingAdditionalStage);
            ActuatingValueCoolingAdditionalStageRendered = RenderToPercents(ActuatingValueCoolingAdditionalStage);
        }

        private string RenderToPercents(byte value) => $"{ConvertToPercents(value)}%";

        /// <summary>
        /// Scales 0..255 to 0..100, rounding halves up. For 128, 12800/255 = 50.196, plus 0.5
        /// floors to 50; 255 gives exactly 100, so the result always fits a byte.
        /// </summary>
        public byte ConvertToPercents(byte value) => (byte) Math.Floor(100*value/255.0 + 0.5);

    }
}
