/*
 * Holds a fixed-length run of value bytes. The constructor requires the array length to equal the
 * requested length, and ToString renders the bytes as uppercase hex, so {0x0A, 0xFF} gives
 * "0x0AFF" and an empty array gives "0x".
 */
using Extension.Elvotix.Description.Binary.Iterator;

namespace Extension.Elvotix.Description.Binary.Values.Tokens
{
    public class ValueToken : IBinaryToken
    {
        public byte[] Value { get; private set; }

        public int Length { get; private set; }

        public ValueToken(int length, byte[] token)
        {
            if(token.Length != length)
            {
                throw new System.ArgumentException("token.Length must be same as length");
            }
            this.Length = length;
            this.Value = token;
        }

        public override string ToString()
        {
            string val = "";
            foreach (byte i in Value)
            {
                val += i.ToString("X2");
            }
            return "0x" + val;
        }
    }
}
