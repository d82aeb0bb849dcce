/*
 * Helpers for decoding layout and value bytes: big-endian tag ids from two bytes or from a hex
 * string, masking an instruction word with an InstructionBits flag, and child counts from one or
 * two bytes.
 */
using System;
using Extension.Elvotix.Description.Binary.Layout;

namespace Extension.Elvotix.Description.Binary.Iterator.Utils
{
    public static class BinaryOperationUtil
    {
        public static int CalculateTagId(byte[] bytes)
        {
            if (bytes.Length != 2)
                throw new ArgumentException("Inccorect bytes count");

            return (bytes[0] << 8) + bytes[1];
        }

        public static int BinaryAnd(int value, InstructionBits bit)
        {
            return value & (int)bit;
        }

        public static int CalculateTagId(string tagName)
        {
            // Parses the string as hexadecimal, so "8102" becomes 33026 and matches the byte form
            // 0x81 0x02; a string that is not hex throws FormatException.
            return Convert.ToInt32(tagName, 16);
        }

        public static int CalculateChildCount(byte[] bytes)
        {
            if (bytes.Length != 2 && bytes.Length != 1)
                throw new ArgumentException("Inccorect bytes count");

            // Two bytes are read big-endian, so 01 2C gives 300; a single byte gives 0 to 255.
            if(bytes.Length == 2)
                return (bytes[0] << 8) + bytes[1];
            return bytes[0];
        }
    }
}
