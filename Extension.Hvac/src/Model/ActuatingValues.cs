/*
 * Decodes an actuating-value telegram for one channel. Bytes 1 to 4 hold the heating and cooling
 * values for the basic and additional stages on a 0 to 255 scale, and byte 5 carries the window,
 * dew point and level alarm bits. Each value is also kept as rounded percent text for display.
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

        /// <summary>
        /// Leaves every value at zero and every rendered text null until Fill is called.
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

        public void Fill(byte[] rawData)
        {
            // Byte 0 is never read. Null or short data returns early and leaves any earlier values
            // in place, so a reused instance keeps its last decoded telegram.
            if(rawData == null || rawData.Length < 6)
            {
                return;
            }
            ActuatingValueHeatingBasicStage = rawData[1];
            ActuatingValueCoolingBasicStage = rawData[2];
            ActuatingValueHeatingAdditionalStage = rawData[3];
            ActuatingValueCoolingAdditionalStage = rawData[4];
            // Bits 0, 1 and 2 of byte 5 are tested separately, and the other bits are ignored.
            WindowOpen = (rawData[5] & 1) == 1;
            DevPointAlaram = (rawData[5] & 2) == 2;
            LevelAlarm = (rawData[5] & 4) == 4;

            ActuatingValueHeatingBasicStageRendered = RenderToPercents(ActuatingValueHeatingBasicStage);
            ActuatingValueCoolingBasicStageRendered = RenderToPercents(ActuatingValueCoolingBasicStage);
            ActuatingValueHeatingAdditionalStageRendered = RenderToPercents(ActuatingValueHeatingAdditionalStage);
            ActuatingValueCoolingAdditionalStageRendered = RenderToPercents(ActuatingValueCoolingAdditionalStage);
        }

        private string RenderToPercents(byte value)
        {
            return $"{ConvertToPercents(value)}%";
        }

        public byte ConvertToPercents(byte value)
        {
            // Maps 0 to 255 onto 0 to 100 and rounds half up. For example, 128 gives 12800 / 255 ≈
            // 50.2, which becomes 50 after adding 0.5 and flooring, and 255 gives exactly 100.
            return (byte)Math.Floor((100 * value / 255.0) + 0.5);
        }
    }
}
