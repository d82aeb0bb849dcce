/*
 * Event data exposing the first byte of a daylight compensation factor read; an empty array
 * throws.
 */
namespace lanleLor.Talmevio.Events
{
    public class DayLightCompensationFactorReadEventArgs : DataReceivedEventArgsBase
    {
        public byte Value { get; }

        public DayLightCompensationFactorReadEventArgs(byte channel, byte[] rawData) : base(channel)
        {
            Value = rawData[0];
        }
    }
}
