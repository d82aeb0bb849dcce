/*
 * Creates device request operations through the shared IBuilder, framing payloads with
 * RequestUtils. The channel parameter reads call _session.BeginRead and return the operation
 * unscheduled, so the caller schedules it and gets the reply in its own callback. Binary block
 * metadata, memory chunks and the selected-function list are instead scheduled at high priority
 * with ScheduleAndWaitUntilExecuted, and whatever the callback stored in a local is returned
 * afterwards. A binary block is read in two steps: CreateReadBinaryBlockMetaData supplies its size
 * and start address, which CreateReadBinaryDescriptionAsync then reads chunk by chunk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Responses;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.Communication.Requests
{
    public class OperationCreator : IOperationCreator
    {
        private readonly IBuilder _builder;
        private readonly ICommunicationController _communicationController;
        private readonly ISession _session;
        private readonly IFramesService _framesService;

        public OperationCreator(IBuilder builder, ICommunicationController communicationController, ISession session, IFramesService framesService)
        {
            _builder = builder;
            _communicationController = communicationController;
            _session = session;
            _framesService = framesService;
        }

        public IOperation CreateReadChannelParameters(ushort channelIndex, byte parameterIndex, byte responseLength, Action<byte[]> responseAction)
        {
            _session.BeginRead();
            var requestPayload = RequestUtils.BuildRequestPayload(1, 4, channelIndex, parameterIndex, responseLength);
            var operation = _builder
                .InvokeFunctionProperty(0xd1, 0x00, requestPayload, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameterOneChannel, channelIndex, parameterIndex));
            return operation;
        }

        public IOperation CreateReadNeededChannelParameters(ushort channelIndex, List<byte> parametersIndexes, Action<byte[]> responseAction)
        {
            _session.BeginRead();
            // The length byte is two plus the index count, so three indexes give 5; the list must
            // hold at most 253 indexes for that sum to fit in a byte.
            var requestPayload = RequestUtils.BuildRequestPayload(6, (byte) (2 + parametersIndexes.Count()), channelIndex, parametersIndexes.ToArray());
            // The operation name carries only the first index, and an empty list makes First throw
            // after BeginRead has already run.
            var operation = _builder
                .InvokeFunctionProperty(0xd1, 0x00, requestPayload, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadValueOcl, channelIndex, parametersIndexes.First()));
            return operation;
        }

        /// <summary>
        /// Builds the same payload, property call and operation name as
        /// CreateReadChannelParameters.
        /// </summary>
        public IOperation CreateReadByteValueOneChannel(ushort channelIndex, byte parameterIndex, byte responseLength, Action<byte[]> responseAction)
        {
            _session.BeginRead();
            var requestPayload = RequestUtils.BuildRequestPayload(1, 4, channelIndex, parameterIndex, responseLength);
            var operation = _builder
                .InvokeFunctionProperty(0xd1, 0x00, requestPayload, responseAction)
                .BuildOperation(OperationNameCreator.CreateChannelOperationName(Command.ReadParameterOneChannel, channelIndex, parameterIndex));
            return operation;
        }

        /// <summary>
        /// Returns null unless the callback received exactly 9 bytes before
        /// ScheduleAndWaitUntilExecuted returned; a missing or differently sized reply is never
        /// parsed.
        /// </summary>
        public BinaryBlockDescriptionResponse CreateReadBinaryBlockMetaData(BinaryBlockId binaryBlockId, ushort channelIndex = 0)
        {
            BinaryBlockDescriptionResponse response = null;
            var requestPayload = RequestUtils.BuildRequestPayload(1, 3, channelIndex, (byte) binaryBlockId);
            var operation = _builder
                .InvokeFunctionProperty(0xd0, 0x00, requestPayload, responseRaw =>
                {
                    if (responseRaw == null || responseRaw.Length != 9)
                        return;
                    response = new BinaryBlockDescriptionResponse(responseRaw);
                })
                .BuildOperation(OperationNameCreator.CreateReadBinaryBlockOperationName(Command.ReadBinaryBlock, (int) binaryBlockId, channelIndex));
            _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.High);
            return response;
        }

        /// <summary>
        /// Each chunk is read with a blocking call before the next one is requested. For Size 1000
        /// and chunkSize 256 it reads 256, 256, 256 and 232 bytes, at StartAddress, +256, +512 and
        /// +768.
        /// </summary>
        public List<byte> CreateReadBinaryDescriptionAsync(BinaryBlockDescriptionResponse binaryBlockDescriptionResponse, uint chunkSize, Action<IOperation> onMemoryReadOperationExecuted)
        {
            var length = (uint)binaryBlockDescriptionResponse.Size;
            var offset = binaryBlockDescriptionResponse.StartAddress;
            var binaryData = new List<byte>();
            while (length != 0)
            {
                // chunkSize must be nonzero while bytes remain, since a zero chunk leaves length
                // unchanged and the loop never ends.
                var nextChunkSize = Math.Min(chunkSize, length);
                binaryData.AddRange(ExecuteReadMemoryExtended(offset, nextChunkSize, binaryBlockDescriptionResponse));
                // Offset and remaining length advance by the requested size even when a chunk came
                // back short, so the result can hold fewer than Size bytes.
                offset += nextChunkSize;
                length -= nextChunkSize;
            }
            return binaryData;
        }

        /// <summary>
        /// Reads one memory range and returns the bytes its callback collected, or an empty list if
        /// it got null; the block id and offset form the operation name.
        /// </summary>
        private List<byte> ExecuteReadMemoryExtended(uint offset, uint nextChunkSize, BinaryBlockDescriptionResponse binaryBlockDescriptionResponse)
        {
            var memory = new List<byte>();
            var memoryReadOperation = _builder.ReadMemory(offset, (int) nextChunkSize, memoryChunk =>
                {
                    if (memoryChunk != null)
                    {
                        memory.AddRange(memoryChunk);
                    }
                })
                .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadMemoryChunk, (int) binaryBlockDescriptionResponse.BinaryBlockId, (int) offset));

            _communicationController.ScheduleAndWaitUntilExecuted(memoryReadOperation, Priority.High);
            return memory;
        }

        public ReadSelectedFunctionResponse CreateReadSelectedFunction(ushort channel)
        {
            _session.BeginRead();

            var allFramesForFpcLnegth = _framesService.GetMaxFramesLengthForFpc();
            var requestPayload = RequestUtils.BuildRequestPayload(9, 3, channel, allFramesForFpcLnegth);
            ReadSelectedFunctionResponse readSelectedFunctionResponse = null;

            var operation = _builder
                .InvokeFunctionProperty(0xd0, 0x00, requestPayload, responseData => { readSelectedFunctionResponse = new ReadSelectedFunctionResponse(responseData); })
                .BuildOperation(OperationNameCreator.CreateOperationName(Command.ReadSelectedFunction, channel));
            // Returns null if the callback never ran; otherwise any reply is parsed, without the
            // length check the metadata read applies.
            _communicationController.ScheduleAndWaitUntilExecuted(operation, Priority.High);
            return readSelectedFunctionResponse;
        }
    }
}
