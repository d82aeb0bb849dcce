/*
 * Decodes one meter's status record and tags it with the meter's numeric value as Index; a payload
 * of any length other than 8 bytes leaves IsStarted false and the value 0.
 */
using System;
using System.Linq;

namespace lanleLor.Quasator.Model
{
    public class MeterStatusAndIntermediateValue
    {
        public byte Index { get; }

        public bool IsStarted { get; }



        public double IntermediateValue { get; }

        public MeterStatusAndIntermediateValue(Meter meter, byte[] rawData)
        {
            Index = (byte) meter;

            if (rawData.Length != 8)
                return;

            // The first four bytes are big-endian thousandths, so 00 00 04 D2 gives 1.234.
            IntermediateValue = BitConverter.ToInt32(rawData.Take(4).Reverse().ToArray(), 0) / 1000d;
            IsStarted = rawData[4] == 1;

        }
    }
}
