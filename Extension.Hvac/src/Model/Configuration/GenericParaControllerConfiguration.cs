/*
 * Reads a controller parameter block that always spans 124 bytes. It logs those bytes, keeps the
 * bytes at offset and at offset + 2, and then moves offset past the whole block.
 */
namespace Extension.Hvac.Model.Configuration
{
    using System;
    using Interfaces;

    public class GenericParaControllerConfiguration : IParaControllerConfiguration
    {
        public int Size { get; } = 124;

        public byte MinCtrlValBasic { get; private set; }

        public byte CycleCurrentRoomTemperature { get; private set; }

        /// <summary>
        /// This block carries no band limits, so reading either limit property throws
        /// NotSupportedException.
        /// </summary>
        public byte PermissibleTemperatureBandLowerLimit => throw new NotSupportedException();

        public byte PermissibleTemperatureBandUpperLimit => throw new NotSupportedException();

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);

            this.MinCtrlValBasic = rawData[offset];
            this.CycleCurrentRoomTemperature = rawData[offset + 2];
            offset += this.Size;
        }
    }
}
