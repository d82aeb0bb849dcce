/*
 * Splits a payload into a two-byte function handle and the parameter bytes that follow it.
 * Parameters are read by a one-based index, and each slot is one, two or four bytes wide depending
 * on the file type id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Utils;

namespace Extension.Elvotix.Model
{
    public class ParameterBinaryBlockPayload
    {
        private FileTypeId _fileTypeId;
        private List<byte> _parametersRaw { get; }
        public FunctionHandle FunctionHandle { get; }
        public ushort ChannelIndex { get; }

        public ParameterBinaryBlockPayload(List<byte> data, FileTypeId fileTypeId, ushort channelIndex)
        {
            _parametersRaw = new List<byte>();
            _fileTypeId = fileTypeId;
            ChannelIndex = channelIndex;
            FunctionHandle = (FunctionHandle) BigEndian.Create(data[0], data[1]);

            _parametersRaw.AddRange(data.Skip(2));
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by a caller are seen by the getters
        /// below.
        /// </summary>
        public List<byte> GetParametersPayload()
        {
            return _parametersRaw;
        }

        /// <summary>
        /// Reads the last byte of the parameter's slot. For example, with two-byte slots index 3
        /// covers bytes 4 and 5 and returns byte 5. Any other file type throws.
        /// </summary>
        public byte GetByteParameter(int parameterIndex)
        {
            if (_fileTypeId == FileTypeId.SerializedUsing1Byte)
            {
                return _parametersRaw[parameterIndex - 1];
            }
            
            if (_fileTypeId == FileTypeId.SerializedUsing2Bytes)
            {
                return _parametersRaw[(parameterIndex * 2) - 1];
            }
            
            if (_fileTypeId == FileTypeId.SerializedUsing4Bytes)
            {
                return _parametersRaw[(parameterIndex * 4) - 1];
            }

            throw new Exception($"Couldn't get parameter with FileTypeId:{_fileTypeId} for channel:{ChannelIndex}, index:{parameterIndex}");
        }

        /// <summary>
        /// Combines the last two bytes of the slot, high byte first. One-byte serialization is not
        /// accepted here and throws.
        /// </summary>
        public ushort GetUshortParameter(int parameterIndex)
        {
            if (_fileTypeId == FileTypeId.SerializedUsing2Bytes)
            {
                return (ushort) ((_parametersRaw[(parameterIndex * 2) - 2] << 8) | _parametersRaw[(parameterIndex * 2) - 1]);
            }
            
            if (_fileTypeId == FileTypeId.SerializedUsing4Bytes)
            {
                return (ushort) ((_parametersRaw[(parameterIndex * 4) - 2] << 8) | _parametersRaw[(parameterIndex * 4) - 1]);
            }

            throw new Exception($"Couldn't get parameter with FileTypeId:{_fileTypeId} for channel:{ChannelIndex}, index:{parameterIndex}");
        }
    }
}
