/*
 * Unpacks one logger entry whose timestamp and value are bit-packed across bytes 3 to 6, and
 * formats the timestamp as a localized weekday plus hh:mm:ss. Only an array of exactly seven bytes
 * is decoded, and byte 0 is not stored.
 */
using System;
using System.Globalization;
using lanleLor.AnalogDevice.Localization;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Communication.Parsers
{
    public class LoggerData
    {
        /// <summary>
        /// Bit 10 is the sign bit of the 11-bit value.
        /// </summary>
        private const int SignMask = 0x400;
        /// <summary>
        /// Sets bits 11 to 15, which extends the sign of a negative 11-bit value to 16 bits.
        /// </summary>
        private const int NegativeValueShortMask = 0xF800;
        public LoggerData(byte[] input)
        {
            if (input == null || input.Length != 7)
                return;
            LoggerInstance = input[1];
            ItemIndex = input[2];
            ItemValid = input[3].GetBitAsByte(0) == 1;
            DayOfWeek = input[3].GetRangeAsByte(1, 3);
            // Seconds take six bits: the four-bit field from byte 3 forms the low part, and the
            // two-bit field from byte 4 is shifted above it.
            Seconds = (byte) (input[3].GetRangeAsByte(4, 7) | (input[4].GetRangeAsByte(0, 1) << 4));
            Minutes = input[4].GetRangeAsByte(2, 7);
            Hours = input[5].GetRangeAsByte(0, 4);
            // Three bits from byte 5 form the low part and byte 6 supplies bits 3 to 10, giving an
            // 11-bit two's-complement value.
            Value = (short) (input[5].GetRangeAsByte(5, 7) | (input[6] << 3));

            // For example, raw 0x7FF has bit 10 set, so the OR with 0xF800 gives 0xFFFF, which is
            // -1 as a short; raw 0x3FF stays 1023.
            if ((Value & SignMask) >> 10 == 1)
                Value = (short) (Value | NegativeValueShortMask);
        }

        public byte LoggerInstance { get; private set; }
        public byte ItemIndex { get; private set; }
        public bool ItemValid { get; private set; }
        public byte DayOfWeek { get; private set; }
        public byte Seconds { get; private set; }
        public byte Minutes { get; private set; }
        public byte Hours { get; private set; }
        public short Value { get; private set; }

        /// <summary>
        /// For example, day 3 at 9:05:07 renders as the localized "Wed" followed by 09:05:07.
        /// </summary>
        public override string ToString() => $"{RenderDayOfWeek(DayOfWeek)} {Hours:D2}:{Minutes:D2}:{Seconds:D2}";

        private string RenderDayOfWeek(byte index)
        {
            // Days 1 to 7 map to Monday through Sunday; 0 and every other value are printed as a
            // plain number.
            switch (index)
            {
                case 1:
                    return LocalizableStrings.Messages["Mon"].ToString();
                case 2:
                    return LocalizableStrings.Messages["Tue"].ToString();
                case 3:
                    return LocalizableStrings.Messages["Wed"].ToString();
                case 4:
                    return LocalizableStrings.Messages["Thu"].ToString();
                case 5:
                    return LocalizableStrings.Messages["Fri"].ToString();
                case 6:
                    return LocalizableStrings.Messages["Sat"].ToString();
                case 7:
                    return LocalizableStrings.Messages["Sun"].ToString();
                default:
                    return index.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
