/*
 * Classifies a two-byte layout word by its first byte and its big-endian value. A first byte below
 * 0x80 makes an attribute. Otherwise, values below 0xFF00 are elements and values of 0xFF00 and
 * above are instructions. The three tests therefore split every two-byte input between them.
 */
using System;
using Extension.Elvotix.Description.Binary.Iterator;
using Extension.Elvotix.Description.Binary.Iterator.Layout.Tokens;
using Extension.Elvotix.Description.Binary.Iterator.Utils;
using Extension.Elvotix.Description.Binary.Layout.Tokens;

namespace Extension.Elvotix.Description.Binary.Layout
{
    public class LayoutTokenFactory : IBinaryTokenFactory
    {
        public IBinaryToken Create(byte[] bytes)
        {
            if (bytes.Length != 2)
                throw new ArgumentException("Inccorect bytes array length");

            // Examples: 0x05 0x10 is an attribute, 0x81 0x02 (0x8102) is an element, and 0xFF 0x00
            // (0xFF00) is an instruction.
            if (IsElementToken(bytes))
                return new ElementToken(bytes);

            if (IsAttributeToken(bytes))
                return new AttributeToken(bytes);

            if (IsInstructionToken(bytes))
                return new InstructionToken(bytes);

            return null;
        }

        private bool IsElementToken(byte[] bytes)
        {
            byte firstByte = bytes[0];
            if (firstByte >= 0x80)
            {
                int val = BinaryOperationUtil.CalculateTagId(bytes);
                return val < 0xFF00;
            }
            return false;
        }

        private bool IsAttributeToken(byte[] bytes)
        {
            byte firstByte = bytes[0];
            if (firstByte < 0x80)
                return true;
            return false;
        }

        private bool IsInstructionToken(byte[] bytes)
        {
            byte firstByte = bytes[0];
            if (firstByte >= 0x80)
            {
                int val = BinaryOperationUtil.CalculateTagId(bytes);
                return val >= 0xFF00;
            }
            return false;
        }
    }
}
