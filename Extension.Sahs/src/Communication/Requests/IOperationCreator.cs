/*
 * Builds read requests against a device. Some methods return a typed response directly, while
 * others return an IOperation whose raw response bytes reach the caller through a callback.
 * Reading a binary block takes two calls: first fetch the block's description metadata, then pass
 * that response and a chunk size to read the description.
 */
using lanleLor.Base.Interfaces.Communication;
using Extension.Elvotix.Communication.Responses;

namespace Extension.Elvotix.Communication.Requests
{
    public interface IOperationCreator
    {
        ReadSelectedFunctionResponse CreateReadSelectedFunction(ushort channel);
        IOperation CreateReadChannelParameters(ushort channelIndex, byte parameterIndex, byte responseLength, System.Action<byte[]> responseAction);
        IOperation CreateReadNeededChannelParameters(ushort channelIndex, System.Collections.Generic.List<byte> parametersIndexes, System.Action<byte[]> responseAction);
        IOperation CreateReadByteValueOneChannel(ushort channelIndex, byte parameterIndex, byte responseLength, System.Action<byte[]> responseAction);
        /// <summary>
        /// channelIndex is 0 when omitted.
        /// </summary>
        BinaryBlockDescriptionResponse CreateReadBinaryBlockMetaData(BinaryBlockId binaryBlockId, ushort channelIndex = 0);
        System.Collections.Generic.List<byte> CreateReadBinaryDescriptionAsync(BinaryBlockDescriptionResponse binaryBlockDescriptionResponse, uint chunkSize, System.Action<IOperation> onMemoryReadOperationExecuted);
    }
}
