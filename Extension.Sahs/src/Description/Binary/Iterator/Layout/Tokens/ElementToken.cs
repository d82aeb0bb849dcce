/*
 * Wraps one two-byte layout word classified as an element. The constructor accepts only a non-null
 * array of exactly two bytes. TagValue joins both bytes big-endian, so 0x81 0x02 gives 0x8102, the
 * value compared against the hex ids in the tag data.
 */
using System;
using Extension.Elvotix.Description.Binary.Iterator.Utils;
using Extension.Elvotix.Description.Binary.Layout.Tokens;

namespace Extension.Elvotix.Description.Binary.Iterator.Layout.Tokens
{
    public class ElementToken : ILayoutToken, IBinaryToken
    {
		private readonly byte[] _bytes;

        public TagType Type{ get => TagType.Element; }

		public byte[] Value{ get => this._bytes; }

        public int TagValue 
        {
            get => BinaryOperationUtil.CalculateTagId(this._bytes);
        }

		public ElementToken(byte[] bytes)
		{
			if (bytes == null)
				throw new ArgumentNullException("Bytes cannot be null");

			if (bytes.Length != 2)
				throw new ArgumentException("Bytes length must be 2");

			this._bytes = bytes;
		}
    }
}
