/*
 * Decodes an 11-byte block description. The base constructor reads the 4-byte header, then byte 4
 * is the block id, bytes 5–8 a big-endian start address and bytes 9–10 a big-endian size.
 */
namespace Extension.Elvotix.Communication.Responses
{
    public class BinaryBlockDescriptionResponse : ResponseBase
    {
        public const int ExpectedRawResponseSize = 11;

        public BinaryBlockDescriptionResponse(byte[] rawData) : base(rawData)
        {
            this.BinaryBlockId = rawData[4];
            // Example: bytes 00 01 02 03 give 0x00010203, which is 66051.
            this.StartAddress = ((uint)rawData[5] << 24) + ((uint)rawData[6] << 16) + ((uint)rawData[7] << 8) + (uint)rawData[8];
            this.Size = (ushort)((rawData[9] << 8) + rawData[10]);
        }

        public byte BinaryBlockId { get; }

        public uint StartAddress { get; }

        public ushort Size { get; }

    }
}
