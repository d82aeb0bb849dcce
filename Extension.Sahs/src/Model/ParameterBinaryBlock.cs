/*
 * Parses a block header and wraps its payload: bytes 0-3 give the file type id, 4-5 the version,
 * 16-17 the payload length, and the payload starts at byte 18.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Utils;

namespace Extension.Elvotix.Model
{
    public class ParameterBinaryBlock
    {
        private FileTypeId _fileTypeId;
        private ushort _version;
        private ushort _payloadLength;
        private List<byte> _payloadRaw;

        public ParameterBinaryBlockPayload ParameterBinaryBlockPayload { get; }

        public ParameterBinaryBlock(List<byte> data, ushort channelIndex)
        {
            _payloadRaw = new List<byte>();
            _fileTypeId = (FileTypeId) BigEndian.Create(data[0], data[1], data[2], data[3]);
            _version = BigEndian.Create(data[4], data[5]);
            _payloadLength = BigEndian.Create(data[16], data[17]);

            // Take stops at the end of the data, so a stated length of 10 copies bytes 18 to 27,
            // or fewer if the block is shorter.
            _payloadRaw.AddRange(data.Skip(18).Take(_payloadLength));

            ParameterBinaryBlockPayload = new ParameterBinaryBlockPayload(_payloadRaw, _fileTypeId, channelIndex);
        }
    }
}
