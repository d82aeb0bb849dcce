/*
 * Decodes a 12-byte PWM valve block. Byte 0 gives the PWM valve type, byte 3 the send output type,
 * and bytes 8-9 the send-state interval. The other bytes are only logged, and the offset then
 * advances by 12.
 */
using System;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;
using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;

namespace Extension.Hvac.Model.Configuration.Outputs
{
    public class ValvePwmConfiguration : IValveConfiguration
    {
        #region Properties

        /// <summary>
        ///     True, if active.
        /// </summary>
        public bool IsEnabled { get; private set; }

        public GeneralValveType GeneralValveType { get; }

        /// <summary>
        ///     The valve type.
        /// </summary>
        public ValvePwmType ValvePwmType { get; private set; }

        /// <summary>
        ///     Type of the send output.
        /// </summary>
        public SendOutputType SendOutputType { get; private set; }

        /// <summary>
        ///     Defines the time interval in seconds for the SendState.
        /// </summary>
        public ushort SendStateEveryA { get; private set; }

        #endregion


        #region IHvacConfigurationPart

        public int Size { get; } = 12;

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            ValvePwmType = (ValvePwmType)rawData[offset + 0];
            // The valve counts as enabled for every type except Inactive.
            IsEnabled = ValvePwmType != ValvePwmType.Inactive;

            SendOutputType = (SendOutputType)rawData[offset + 3];
            // BitConverter uses the machine's byte order. On a little-endian machine, bytes
            // 0x3C,0x00 give 60.
            SendStateEveryA = BitConverter.ToUInt16(rawData, offset + 8);

            offset += Size;
        }

        #endregion
    }
}
