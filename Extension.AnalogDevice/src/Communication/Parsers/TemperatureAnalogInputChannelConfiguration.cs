/*
 * A channel configuration that, after the common fields, also reads the signal type from the
 * configuration bytes.
 */
using lanleLor.AnalogDevice.Model;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class TemperatureAnalogInputChannelConfiguration : ChannelConfiguration
    {
        public SignalType SignalType
        {
            get;
            private set;
        }
        public override void Fill(byte[] bytes)
        {
            base.Fill(bytes);
            // Needs at least four bytes. Byte 3 is cast to SignalType, and a value the enum does
            // not define is kept as it is.
            SignalType = (SignalType)bytes[3];
        }
    }
}
