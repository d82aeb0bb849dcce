/*
 * Base of the switch actuator services. Reads a function's parameters from one channel in
 * batches that fit one frame (ReadAllChannelParameters keeps the answers, ChannelParametersEvent
 * tells of each), reads states and parameters of several channels at once, and tells whether the
 * device is the simulated one and whether it takes only short frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.Communication.Services
{
    public abstract class BaseService : IService
    {
        #region Constants

        private const byte ReadParametersProperty = 0xD1;
        private const byte ReadStatesProperty = 0xDF;
        private const byte ReadParametersOfChannelsService = 0x02;
        private const byte ReadStatesOfChannelsService = 0x03;

        /// <summary>
        /// Return code, service id and channel index that precede the values in an answer.
        /// </summary>
        private const int AnswerHeaderLength = 4;

        #endregion

        #region Constructors

        protected BaseService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator,
            IDeviceDescriptionProvider deviceDescriptionProvider, IFramesService framesService)
        {
            CommunicationController = communicationController;
            Session = session;
            OperationCreator = operationCreator;
            DeviceDescriptionProvider = deviceDescriptionProvider;
            FramesService = framesService;
            Builder = new OperationBasedBuilder();
            ReadAllChannelParameters = new List<ReadAllChannelParametersArgs>();
        }

        #endregion

        #region Properties

        public IBuilder Builder { get; }

        public ICommunicationController CommunicationController { get; }

        public ISession Session { get; }

        public IOperationCreator OperationCreator { get; }

        public IDeviceDescriptionProvider DeviceDescriptionProvider { get; }

        public IFramesService FramesService { get; }

        public List<ReadAllChannelParametersArgs> ReadAllChannelParameters { get; private set; }

        #endregion

        public event EventHandler<ReadAllChannelParametersArgs> ChannelParametersEvent;

        #region Reading parameters

        /// <summary>
        /// Reads the function's parameters from parameterIndexStart on, in batches of consecutive
        /// parameters whose values fit one answer; the batches are numbered from batchIndex.
        /// </summary>
        protected IEnumerable<IOperationRequest> GetAllParametersOperations(ushort channelIndex, string functionId, byte parameterIndexStart = 1, int batchIndex = 0)
        {
            var operations = new List<IOperationRequest>();
            var batches = SplitIntoBatches(GetFunctionParameters(functionId).Where(x => x.Key >= parameterIndexStart));

            foreach (var batch in batches)
            {
                var start = batch.First().Key;
                var length = (byte)batch.Sum(x => x.Value);
                var index = batchIndex++;
                var operation = OperationCreator.CreateReadChannelParameters(channelIndex, start, length,
                    data => OnChannelParametersRead(new ReadAllChannelParametersArgs(start, index, channelIndex, data)));
                operations.Add(new OperationRequest(operation));
            }

            return operations;
        }

        /// <summary>
        /// Reads the function's parameters by their indexes, as many indexes a request as fit one answer.
        /// </summary>
        protected IEnumerable<IOperationRequest> GetAllNeeddedParametersOperations(ushort channelIndex, string functionId)
        {
            var operations = new List<IOperationRequest>();
            var batchIndex = 0;

            var neededParameters = GetNeddedParameters()?.ToList();
            var parameters = neededParameters == null
                ? GetFunctionParameters(functionId)
                : GetFunctionParameters(functionId, neededParameters);

            foreach (var batch in SplitIntoBatches(parameters))
            {
                var indexes = batch.Select(x => x.Key).ToList();
                var index = batchIndex++;
                var operation = OperationCreator.CreateReadNeededChannelParameters(channelIndex, indexes,
                    data => OnChannelParametersRead(new ReadAllChannelParametersArgs(indexes, index, channelIndex, data)));
                operations.Add(new OperationRequest(operation));
            }

            return operations;
        }

        /// <summary>
        /// Reads one parameter of several channels: payload holds (channel high, channel low,
        /// parameter index) triples and the answer's length last. onData gets the part's number,
        /// its answer and its triples.
        /// </summary>
        protected IEnumerable<IOperationRequest> GetAllParametersOperationsForChannels(List<byte> payload, string name, Action<int, byte[], byte[]> onData, byte valueLength)
        {
            var operations = new List<IOperationRequest>();
            var parts = RequestUtils.SplitChannelAndIndexesPayload(payload, valueLength, FramesService.GetMaxFramesLengthForFpc());

            for (var part = 0; part < parts.Count; part++)
            {
                var channelAndIndexes = parts[part];
                var partNumber = part;
                var request = RequestUtils.BuildFLRequestPayload(ReadParametersOfChannelsService, (byte)channelAndIndexes.Length, channelAndIndexes);
                var operation = Builder.InvokeFunctionProperty(ReadParametersProperty, 0x00, request, data =>
                    {
                        if (data != null)
                            onData(partNumber, data, channelAndIndexes);
                    })
                    .BuildOperation($"{name}.{partNumber}");
                operations.Add(new OperationRequest(operation));
            }

            return operations;
        }

        #endregion

        #region Reading states

        /// <summary>
        /// Reads one state of several channels once; each part's answer is published to
        /// stateEvent as one CommunicationEvent.
        /// </summary>
        protected void ReadAllStatesFromChannel<T>(List<byte> payload, string name, EventHandler<CommunicationEvent<T>> stateEvent, int valueLength = 1, int byteListCount = 0)
        {
            Session.BeginRead(20);
            var parts = RequestUtils.SplitChannelAndIndexesPayload(payload, (byte)valueLength, FramesService.GetMaxFramesLengthForFpc());

            for (var part = 0; part < parts.Count; part++)
            {
                var channelAndIndexes = parts[part];
                var partNumber = part;
                var request = RequestUtils.BuildFLRequestPayload(ReadStatesOfChannelsService, (byte)channelAndIndexes.Length, channelAndIndexes);
                var operation = Builder.InvokeFunctionProperty(ReadStatesProperty, 0x00, request, data =>
                    {
                        if (data == null || data.Length < AnswerHeaderLength)
                            return;
                        stateEvent?.Invoke(this, new CommunicationEvent<T>(data, channelAndIndexes.ToList(), byteListCount, partNumber));
                    })
                    .BuildOperation($"{name}.{partNumber}");
                CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Periodic);
            }
        }

        #endregion

        #region Device

        public bool IsSimulatedDevice()
        {
            return CommunicationController.Communication?.SimulationEnabled == true;
        }

        public bool IsShortFrames()
        {
            return FramesService.IsShortFrames;
        }

        /// <summary>
        /// The handles of the parameters that GetAllNeeddedParametersOperations reads; null reads
        /// them all.
        /// </summary>
        public virtual IEnumerable<string> GetNeddedParameters()
        {
            return null;
        }

        public virtual void Clear()
        {
            ReadAllChannelParameters.Clear();
        }

        #endregion

        #region Helpers

        private void OnChannelParametersRead(ReadAllChannelParametersArgs args)
        {
            if (args.Data == null)
                return;
            // A new list for each answer (read on the controller's thread): a reader on another thread,
            // such as a logic item asking HasAllParameters during the background reading, enumerates a whole one.
            ReadAllChannelParameters = ReadAllChannelParameters.Where(x => x.ChannelIndex != args.ChannelIndex || x.BatchIndex != args.BatchIndex)
                .Concat(new[] { args }).ToList();
            ChannelParametersEvent?.Invoke(this, args);
        }

        /// <summary>
        /// The function's parameters as (index, length in bytes), by index; only those whose
        /// handles are named when names are given.
        /// </summary>
        private List<KeyValuePair<byte, int>> GetFunctionParameters(string functionId, List<string> handles = null)
        {
            var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == functionId);
            return function.Parameters.All()
                .Where(x => handles == null || handles.Contains(x.ParameterInfo?.Handle))
                .Select(x => new KeyValuePair<byte, int>(Convert.ToByte(x.Index, 16), Math.Max(1, (x.ParameterInfo?.DatapointTypeInfo?.Length ?? 8) / 8)))
                .OrderBy(x => x.Key)
                .ToList();
        }

        private List<List<KeyValuePair<byte, int>>> SplitIntoBatches(IEnumerable<KeyValuePair<byte, int>> parameters)
        {
            var maxLength = Math.Max(1, FramesService.GetMaxFramesLengthForFpc() - AnswerHeaderLength);
            var batches = new List<List<KeyValuePair<byte, int>>>();
            var current = new List<KeyValuePair<byte, int>>();
            var length = 0;

            foreach (var parameter in parameters)
            {
                if (current.Any() && length + parameter.Value > maxLength)
                {
                    batches.Add(current);
                    current = new List<KeyValuePair<byte, int>>();
                    length = 0;
                }
                current.Add(parameter);
                length += parameter.Value;
            }

            if (current.Any())
                batches.Add(current);
            return batches;
        }

        #endregion
    }
}
