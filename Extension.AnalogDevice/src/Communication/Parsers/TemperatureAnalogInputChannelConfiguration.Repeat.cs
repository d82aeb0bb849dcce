/*
 * Channel configuration for temperature inputs. After the base fields are filled, it reads the
 * signal type from byte 3, so the input needs at least four bytes.
 */
using lanleLor.AnalogDevice.Model;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class TemperatureAnalogInputChannelConfiguration : ChannelConfiguration
    {
        public SignalType SignalType { get; private set; }

        public override void Fill(byte[] bytes)
        {
            base.Fill(bytes);
            SignalType = (SignalType)bytes[3];
        }
    }
}
