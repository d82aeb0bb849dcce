/*
 * Decodes a 20-byte configuration block for a 0-10 V fan. Bytes 0 and 1 give the minimum and
 * maximum output voltage, and bytes 10 to 15 give three limitation pairs. The other bytes are only
 * logged. The fan type and operating mode are fixed as continuous and voltage.
 */
using System;
using lanleLor.Base.Interfaces.Communication;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;
using Knx.Falcon;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class Fan10VConfiguration : IFanConfiguration
    {
        #region IHvacConfigurationPart

        public int Size { get; } = 20;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            MinOutputVoltage = rawData[offset];
            MaxOutputVoltage = rawData[offset + 1];
            // The pairs come from bytes (10,11), (12,13) and (14,15) of the block. For example,
            // offset 100 reads indices 110 to 115.
            Limitations = new Tuple<byte,byte>[3]
            {
                new Tuple<byte,byte>(rawData[offset + 10], rawData[offset + 11]),
                new Tuple<byte, byte>(rawData[offset + 12], rawData[offset + 13]),
                new Tuple<byte, byte>(rawData[offset + 14], rawData[offset + 15])
            };
            // Advancing by all 20 bytes places the offset at the next part, even though bytes 2-9
            // and 16-19 are not decoded.
            offset += Size;
        }

        #endregion

        public byte MinOutputVoltage { get; private set; }
        public byte MaxOutputVoltage { get; private set; }

        public Tuple<byte, byte>[] Limitations { get; private set; }

        public FanType FanType { get; } = FanType.Continuous;
        public FanOperatingMode FanOperatingMode { get; } = FanOperatingMode.Voltage;
    }
}
