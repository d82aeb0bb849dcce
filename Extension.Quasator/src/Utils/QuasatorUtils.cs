/*
 * Converts device byte fields to and from integers, minute durations and packed day-and-time
 * values.
 */
using System;
using System.Linq;

namespace lanleLor.Quasator.Utils
{
    public static class QuasatorUtils
    {
        public static int ToInt(object @object, bool reverse)
        {
            var array = (byte[]) @object;

            // With reverse set, the bytes are read big-endian on a little-endian host; the object
            // must be a byte[].
            return reverse ? BitConverter.ToInt32(array.Reverse().ToArray(), 0) : BitConverter.ToInt32(array, 0);
        }

        /// <summary>
        /// Reads a big-endian 16-bit minute count: {0x01, 0x2C} becomes 300 minutes, which is five
        /// hours.
        /// </summary>
        public static TimeSpan Bytes2DurationConverter(byte[] bytes)
        {
            var andedBytes = new byte[]
            {
                bytes[1],
                bytes[0],
                0,
                0
            };

            var minutes = BitConverter.ToInt32(andedBytes, 0);

            return TimeSpan.FromMinutes(minutes);
        }

        public static byte[] Duration2BytesConverter(int minutes)
        {
            var bytes = BitConverter.GetBytes(minutes);
            return new byte[] {bytes[1], bytes[0], 0, 0};
        }

        /// <summary>
        /// Byte 0 holds the day in its top three bits (0–7) and the hours in its low five bits;
        /// byte 1 holds the minutes in its low six bits. A payload that is not 4 bytes gives zero.
        /// </summary>
        public static TimeSpan Bytes2TimeConverter(byte[] bytes)
        {
            if (bytes.Length != 4)
                return TimeSpan.Zero;

            var andedHours = bytes[0] & 0x1F;
            var andedMinutes = bytes[1] & 0x3F;

            return new TimeSpan(andedHours, andedMinutes, 0);
        }

        public static byte Bytes2DayConverter(byte[] bytes)
        {
            if (bytes.Length != 4)
                return 0;

            return (byte)(bytes[0] >> 5);
        }

        /// <summary>
        /// Day 3 at 14:30 packs to 0x6E, 0x1E, 0, 0; the day must be 0–7 to fit in three bits.
        /// </summary>
        public static byte[] Time2BytesConverter(DateTime dateTime, byte day)
        {
            return new[] { (byte)((day << 5 ) | dateTime.Hour), (byte)(dateTime.Minute), (byte)(0), (byte)(0) };
        }
        
    }
}
