/*
 * Pairs an output index with its status byte, kept undecoded.
 */
using System;

namespace lanleLor.Quasator.Model
{
    public class OutputStatus
    {

        public byte Index { get; }

        public byte RawData { get; }

        public OutputStatus(byte index, byte rawData)
        {
            Index = index;
            RawData = rawData;
        }
    }
}
