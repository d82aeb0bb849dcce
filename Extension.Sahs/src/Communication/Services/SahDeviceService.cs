/*
 * Drives the channel-1 device function in four ways: a cached SahDevice model built from
 * parameters the base service has gathered, the read operations for all channel parameters, two
 * reads of load-shedding stage values, and a set of write commands for switching, travel, height,
 * slat position, scenes and load shedding. Each write first asks DependencyChecker whether its
 * input is enabled and, if not, returns false without opening a session or scheduling anything.
 * Otherwise it opens a write session, resolves the parameter index from the device description,
 * sends a three-byte body and returns true. DependencyChecker must be assigned before any write or
 * CheckIfDependencyIsEnabled call.
 */
using Extension.Elvotix.Communication;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using System;
using System.Linq;

namespace Extension.Elvotix.Communication.Services
{
    public class SahDeviceService : BaseService, ISahDeviceService
    {
        /// <summary>
        /// Built on the first GetSahDeviceParameters call and kept until Clear.
        /// </summary>
        private SahDevice _sahDevice;

        /// <summary>
        /// Assigned from outside rather than through the constructor, and every write method and
        /// CheckIfDependencyIsEnabled dereference it.
        /// </summary>
        public ISahDependencyChecker DependencyChecker { get; set; }
        /// <summary>
        /// Every request in this class targets this channel, and it is the same channel passed to
        /// GetAllParametersOperations.
        /// </summary>
        ushort channelIndex = 1;
        public SahDeviceService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator, IDeviceDescriptionProvider deviceDescriptionProvider, Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService) : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
        }

        /// <summary>
        /// Returns the cached model, building it on first use from the gathered parameter data and
        /// the matching function entry of the device description.
        /// </summary>
        public SahDevice GetSahDeviceParameters()
        {
            if(_sahDevice == null)
            {
                var parameters = ReadAllChannelParameters.Select(x => x.Data).ToList();
                // With no gathered parameters nothing is cached, so a later call, once the
                // collection has been filled, builds the model.
                if (!parameters.Any())
                    throw new ArgumentNullException("There are no sah device parameters.");

                // First throws when no function in the device description carries the hex id of
                // this device function.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(FunctionHandle.FID_SAHDEVICE));
                _sahDevice = new SahDevice(parameters, function);
            }
            return _sahDevice;
        }

        public System.Collections.Generic.IEnumerable<IOperationRequest> GetAllSahDeviceOperation()
        {
            // The literal channel 1 matches the channelIndex field.
            return base.GetAllParametersOperations((ushort)1, HexUtils.ConvertToHexString(FunctionHandle.FID_SAHDEVICE), 1, 0);
        }

        public override void Clear()
        {
            _sahDevice = null;
            // Dropping both means the next model is built only from freshly gathered parameters.
            base.ReadAllChannelParameters.Clear();
        }

        public void GetLoadSheddingStage(Action<byte[]> responseAction)
        {
            // Reads parameter 1, dataset 3 of channel 1. The reply bytes go to responseAction
            // instead of a return value, and the operation is queued with retries at a priority
            // below normal commands.
            Session.BeginRead(20);
            var parameterIndex = (byte)1;
            var datasetIndex = (byte)3;
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC1, (byte)4, channelIndex, new byte[] { parameterIndex, datasetIndex });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.ReadRequestModifiedDatasetIndex, executionMode: 0, datagramSend, responseAction)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.GV, channelIndex, parameterIndex));

            // Uses retry-queue mode with below-normal priority, the same scheduling as the
            // manual-status read.
            CommunicationController.Schedule(operation, Priority.UnderNormalCommands, ExecutionMode.RetryQueueUntilSuccessful);            
        }

        public void GetLoadSheddingStageClient(Action<byte[]> responseAction)
        {
            Session.BeginRead(20);
            // Same read as GetLoadSheddingStage except for parameter index 2.
            var parameterIndex = (byte)2;
            var datasetIndex = (byte)3;
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC1, (byte)4, channelIndex, new byte[] { parameterIndex, datasetIndex });

            // Scheduled the same way as the stage read above, with the reply handed to
            // responseAction.
            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.ReadRequestModifiedDatasetIndex, executionMode: 0, datagramSend, responseAction)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.GV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.UnderNormalCommands, ExecutionMode.RetryQueueUntilSuccessful);            
        }

        public bool ChangeCentralCommandSwitchState(bool switchingState)
        {
            // The guard runs before Session.BeginWrite, so a disabled input leaves the session
            // untouched and the method returns false.
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SWITCHING.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            // The parameter index comes from the device description by input handle name, not from
            // a fixed value, so a change in the description moves the written parameter with it.
            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SWITCHING.ToString());
            var datasetIndex = (byte)1;
            // true is encoded as 1 and false as 0.
            var stateValue = (switchingState) ? (byte)1 :(byte) 0;
            // The body is parameter index, dataset index 1, then the value byte, and every write
            // in this class uses the same three-byte layout.
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, stateValue });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            // Writes have no response callback and run at normal priority, executed once until
            // successful, so the returned true only means the write was scheduled.
            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        /// <summary>
        /// Returns false without sending anything when the common travel up/down input is disabled.
        /// </summary>
        public bool MoveAllShutters(bool moveUp)
        {
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_TRAVEL_UP_DOWN.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_TRAVEL_UP_DOWN.ToString());
            var datasetIndex = (byte)1;
            // Up is sent as 1 and down as 0.
            var move = (moveUp) ? (byte)1 : (byte)0;
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, move });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool StopMovingAllShutters()
        {
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_TRAVEL_STOP.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_TRAVEL_STOP.ToString());
            var datasetIndex = (byte)1;
            // The stop input is always written with 1; there is no value to choose.
            var stop = (byte)1;
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, stop });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool MoveShuttersToPosition(byte shutterPosition)
        {
            // Same guard pattern as the other writes, here for the common height input.
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_HEIGHT.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_HEIGHT.ToString());
            var datasetIndex = (byte)1;
            // The position byte is sent unchanged, with no range check here.
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, shutterPosition });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool AdjustSlatsPosition(byte slatsPosition)
        {
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SLATPOSITION.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SLATPOSITION.ToString());
            var datasetIndex = (byte)1;
            // slatsPosition is likewise sent as given, without checking its range.
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, slatsPosition });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                    .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool RecallScene(byte sceneNumber)
        {
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SCENE_8_BIT.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SCENE_8_BIT.ToString());
            var datasetIndex = (byte)1;
            // Recall sends the scene number minus one, so scene 1 becomes 0 and scene 64 becomes
            // 63. The cast wraps in the default unchecked context, so 0 becomes 255.
            var number = (byte)(sceneNumber - 1);
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, number });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool StoreScene(byte sceneNumber)
        {
            // Store uses the same input handle as RecallScene, and only the encoded value tells
            // the two apart.
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SCENE_8_BIT.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_COMMON_SCENE_8_BIT.ToString());
            var datasetIndex = (byte)1;
            // Store adds 127, so scene 1 becomes 128 and scene 64 becomes 191. This keeps stored
            // values (128 to 255) apart from recalled ones (0 to 127) for scenes 1 to 128. Scenes
            // 129 and above wrap past 255, so 129 becomes 0.
            var number = (byte)(sceneNumber + 127);
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, number });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        /// <summary>
        /// Returns false if the load-shedding stage input is disabled, and otherwise schedules the
        /// write and returns true.
        /// </summary>
        public bool SetLoadShedding(byte selectedLoadSheddingStage)
        {
            var isInputEnabled = DependencyChecker.IsInputEnabled(channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_LOAD_SHEDDING_STAGE.ToString());
            if (!isInputEnabled)
                return isInputEnabled;

            Session.BeginWrite(20);

            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, SahDeviceInputHandle.AL_SAHDEVICE_LOAD_SHEDDING_STAGE.ToString());
            var datasetIndex = (byte)1;
            // The stage is sent as given, without mapping or range check.
            var number = selectedLoadSheddingStage;
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, number });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.NormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
            return isInputEnabled;
        }

        public bool CheckIfDependencyIsEnabled(SahDeviceInputHandle sahDeviceInputHandle)
        {
            // Lets callers test an input's enabled state with the same check the write methods
            // use, without sending anything.
            return DependencyChecker.IsInputEnabled(channelIndex, sahDeviceInputHandle.ToString());
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IService reference, that returns the
        /// base class result.
        /// </summary>
        bool Extension.Elvotix.Communication.Services.Interfaces.IService.IsSimulatedDevice()
        {
            return base.IsSimulatedDevice();
        }
    }
}
