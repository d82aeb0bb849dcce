/*
 * Reads one parameter of one channel by parameter index and returns a response typed by the
 * value's width: bool, byte, ushort or uint.
 */
using Extension.Elvotix.Communication.Responses;

namespace Extension.Elvotix.Communication.Requests
{
    public interface IRequestCreator
    {
        ReadBoolParameterResponse ReadBoolParameterOneChannel(ushort channel, byte parameterIndex);
        ReadByteParameterResponse ReadByteParameterOneChannel(ushort channel, byte parameterIndex);
        ReadUshortParameterResponse ReadUshortParameterOneChannel(ushort channel, byte parameterIndex);
        ReadUintParameterResponse ReadUintParameterOneChannel(ushort channel, byte parameterIndex);     
    }
}
