/*
 * Decodes the 4-byte header shared by responses: byte 0 is the service id, byte 1 the length, and
 * bytes 2–3 a big-endian channel index, so 0x01 0x02 gives 258.
 */
namespace Extension.Elvotix.Communication.Responses
{
    public abstract class ResponseBase
    {
        public ResponseBase(byte[] rawData)
        {
            this.ServiceIdRaw = rawData[0];
            this.ResponseLength = rawData[1];
            this.ChannelIndex = (ushort)((rawData[2] << 8) + rawData[3]);
        }

        public byte ServiceIdRaw { get; }

        public byte ResponseLength { get; }

        public ushort ChannelIndex { get; }
    }
}
