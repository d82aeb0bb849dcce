/*
 * Decodes gateway answer frames and packs a dimming-mode byte. The two device-map decoders each
 * expect a 10-byte frame whose last 8 bytes form a 64-bit map, read most significant bit first.
 * They differ only in yielding a flag per position or just the positions that are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Extension.DALI.Model;

namespace Extension.DALI.ExtensionMethods
{
    // ReSharper disable once InconsistentNaming
    public static class DaliConverters
    {
        #region byteArray - extensions

        /// <summary>
        /// Yields 64 flags in order. Because this is an iterator, the length check throws only when
        /// enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<bool> ToUsedDevices(this byte[] response)
        {
            if (response.Length != 10)
            {
                throw new ArgumentException();
            }

            var bytes = response.Skip(2).ToList();

            for (int index = 0; index < 8; index++)
            {
                byte aByte = bytes[index];
                for (int i = 0; i < 8; i++)
                {
                    yield return (aByte & 0x80) == 0x80;
                    aByte <<= 1;
                }
            }
        }

        public static IEnumerable<int> ToUsedDeviceIds(this byte[] response)
        {
            if (response.Length != 10)
            {
                throw new ArgumentException();
            }

            var bytes = response.Skip(2).ToList();

            for (int index = 0; index < 8; index++)
            {
                byte aByte = bytes[index];
                for (int i = 0; i < 8; i++)
                {
                    if ((aByte & 0x80) == 0x80)
                    {
                        // Bits count from the top of each byte, so 0x80 in the first map byte is
                        // id 0 and 0x01 in the second is id 15.
                        yield return (8*index) + i;
                    }
                    aByte <<= 1;
                }
            }
        }

        public static int GetChannelFromResponse(this byte[] response)
        {
            return response[1] & 7;
        }

        #endregion

        public static byte GetDimmingMode(byte fadeTime, DimmingMode mode, byte flashingPeriod)
        {
            var sendValue = (byte) ((fadeTime & 15) | ((flashingPeriod & 3) << 6));
            if (mode == DimmingMode.Blinking)
            {
                sendValue |= 16;
            }
            return sendValue;
        }
    }
}
