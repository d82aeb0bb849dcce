/*
 * Writes or resets a byte value for a binary input channel.
 */
namespace lanleLor.Fca.Model
{
    public interface IFcaBinaryInputValueSetter
    {
        void WriteValue(byte channelIndex, byte value);
        void ResetValue(byte channelIndex);
    }
}
