/*
 * Holds one meter reading: the raw bytes are read as a big-endian integer of thousandths, so 1500
 * becomes 1.5.
 */
using lanleLor.Base;
using lanleLor.Quasator.Utils;

namespace lanleLor.Quasator.Model
{
    public class MeterValue
    {
        public byte Index { get; }

        public double Value { get; }


        public MeterValue(byte index, byte[] rawData)
        {
            Index = index;
            Value = QuasatorUtils.ToInt(rawData, true) / 1000.0;


        }
    }
}
