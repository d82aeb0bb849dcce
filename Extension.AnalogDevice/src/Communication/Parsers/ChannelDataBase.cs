/*
 * Serves as the base for channel responses: it reads the response code from byte 0 and the channel
 * from byte 1, and leaves both at 0 when the array is null or shorter than two bytes.
 */
namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public abstract class ChannelDataBase
    {
        protected ChannelDataBase(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 2)
                return;

            ResponseCode = rawData[0];
            Channel = rawData[1];
        }

        public byte ResponseCode { get; private set; }
        public byte Channel { get; private set; }
    }
}
