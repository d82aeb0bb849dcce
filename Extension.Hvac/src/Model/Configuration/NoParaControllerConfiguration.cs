/*
 * Stands for a device without a para controller. Size is 0 and Initialize reads nothing.
 * MinCtrlValBasic and CycleCurrentRoomTemperature stay 0, and both band limits throw
 * NotSupportedException.
 */
using System;
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.Model.Configuration
{
    public class NoParaControllerConfiguration : IParaControllerConfiguration
    {
        public int Size { get; }

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {

        }

        public byte MinCtrlValBasic { get; }
        public byte CycleCurrentRoomTemperature { get; }
        public byte PermissibleTemperatureBandLowerLimit => throw new NotSupportedException();
        public byte PermissibleTemperatureBandUpperLimit => throw new NotSupportedException();
    }
}
