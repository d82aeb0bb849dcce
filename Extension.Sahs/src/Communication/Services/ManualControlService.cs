/*
 * Gives access to the manual-control function on channel 2 in three ways: a cached ManualControl
 * model built from parameters the base service has gathered, the read operations that cover all of
 * that channel's parameters, and two commands that read the manual operation status or set its
 * stop input. The model stays cached until Clear, which also empties the gathered parameters, so
 * they must be filled again before the next model request.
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
    public class ManualControlService : BaseService, IManualControlService
    {
        /// <summary>
        /// Built on the first GetManualControlParameters call and reused until Clear sets it back
        /// to null.
        /// </summary>
        private ManualControl _manualControl;

        public ISahDependencyChecker DependencyChecker { get; set; }

        public ManualControlService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator, IDeviceDescriptionProvider deviceDescriptionProvider, Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService) : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
        }

        public ManualControl GetManualControlParameters()
        {
            if(_manualControl == null)
            {
                var parameters = ReadAllChannelParameters.Select(x=> x.Data).ToList();
                // An empty collection means no parameters have been gathered yet, so the model is
                // not built and nothing is cached, and a later call tries again.
                if(!parameters.Any())
                    throw new ArgumentNullException("There are no manual control parameters.");

                // First throws if the device description holds no function whose hex id matches
                // the manual-control function id.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(FunctionHandle.FID_MANUAL_CONTROL));
                _manualControl = new ManualControl(parameters, function);
            }
            return _manualControl;
        }

        public System.Collections.Generic.IEnumerable<IOperationRequest> GetAllManualControlOperation()
        {
            // Channel 2 here matches the channel index used by both commands below.
            return base.GetAllParametersOperations((ushort)2, HexUtils.ConvertToHexString(FunctionHandle.FID_MANUAL_CONTROL), 1, 0);
        }

        public override void Clear()
        {
            // Both are reset together so the next model request cannot reuse parameters from an
            // earlier read.
            _manualControl = null;
            ReadAllChannelParameters.Clear();
        }

        public void ReadManualOperationStatus(Action<byte[]> responseAction)
        {
            Session.BeginRead(20);
            var channelIndex = (ushort)2;
            var parameterIndex = (byte)1;
            var datasetIndex = (byte)4;
            // The payload carries the fixed parameter index 1 and dataset index 4 for channel 2,
            // and the reply bytes are passed to responseAction rather than returned.
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC1, (byte)4, channelIndex, new byte[] { parameterIndex, datasetIndex });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.ReadRequestModifiedDatasetIndex, executionMode: 0, datagramSend, responseAction)
                                   .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.GV, channelIndex, parameterIndex));

            CommunicationController.Schedule(operation, Priority.UnderNormalCommands, ExecutionMode.RetryQueueUntilSuccessful);
        }

        public void EndManualOperation(bool endManualOperation)
        {
            Session.BeginWrite(20);

            var channelIndex = (ushort)2;
            // Unlike the read, the parameter index is looked up in the device description by the
            // stop input's handle name, so it follows whatever index the description assigns.
            var parameterIndex = RequestUtils.GetInputIndexFromChannel(DeviceDescriptionProvider, channelIndex, ManualControlInputHandle.AL_MANUAL_CONTROL_STOP.ToString());
            var datasetIndex = (byte)1;
            // true is sent as 1 and false as 0 in the third payload byte.
            var endManual = (byte)(endManualOperation ? 1 : 0);
            var datagramSend = RequestUtils.BuildRequestPayload(CommunicationChannel.CC8, (byte)5, channelIndex, new byte[] { parameterIndex, datasetIndex, endManual });

            var operation = Builder.InvokeFunctionProperty(instruction: (byte)Extension.Elvotix.Communication.FrameTypes.WriteRequestSetValue, executionMode: 0, datagramSend, responseAction: null)
                                    .BuildOperation(name: OperationNameCreator.CreateChannelOperationName(Command.SV, channelIndex, parameterIndex));

            // Written with no response callback, so the result is not reported back to the caller.
            CommunicationController.Schedule(operation, Priority.UnderNormalCommands, ExecutionMode.SingleExecutionUntilSuccessful);
        }

        bool Extension.Elvotix.Communication.Services.Interfaces.IService.IsSimulatedDevice()
        {
            return base.IsSimulatedDevice();
        }
    }
}
