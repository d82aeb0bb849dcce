/*
 * Builds the single operation that reads the name of one group on one gateway channel.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;

namespace Extension.DALI.Devices
{
    public static class OperationsHelper
    {
        public static IOperation CreateReadGroupNameReadOperation(byte channel, byte index, byte communicationObject, IBuilder builder, System.Action<IEnumerable<byte>> actionOnDataReceived)
        {
            // The property id is offset by the group index, so index 0 reads property 203 and
            // index 3 reads 206. The operation is named like Ch1.ReadGroup.3.Name.
            return builder
                .ReadProperty((byte)(203 + index), communicationObject, 40, PropertyDataType.UnsignedChar, actionOnDataReceived,
                    1)
                .BuildOperation(string.Format("Ch{0}.ReadGroup.{1}.Name", channel, index));
        }
    }
}
