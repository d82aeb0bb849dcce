/*
 * Parses a schedule-timing answer. The constructor rejects any frame whose first byte is not 0xE2,
 * then reads channel and device from bytes 1 and 2 and two auto-test flags from bits 1 and 2 of
 * byte 3.
 */
using System;

namespace Extension.DALI.Model
{
    public class EmergencyScheduleTimmings
    {
        public byte Channel { get; }
        public byte Device { get; }

        public bool AutoTestCapable { get; }
        public bool AutoTestActivated { get; }

        public EmergencyScheduleTimmings(byte[] rawResponse)
        {
            if (rawResponse[0] != 0xE2)
            {
                throw new ArgumentException($"Expected response {(byte) 0xE2}, current response: {rawResponse[0]}");
            }

            Channel = rawResponse[1];
            Device = rawResponse[2];
            AutoTestCapable = (2 == (rawResponse[3] & 2));
            AutoTestActivated = (4 == (rawResponse[3] & 4));
        }
    }
}
