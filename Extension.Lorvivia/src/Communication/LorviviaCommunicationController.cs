/*
 * Builds device read operations and queues them on the shared communication controller's
 * prioritized executor, then routes each response to the injected response dispatchers.
 * EnableGeneralPageProperties clears the executor and schedules only a programming-status read.
 * EnableControlProperties clears it and schedules, in one batch, the status read, five
 * device-service state reads and the programming-status read, all at medium priority in
 * blocking-sync mode. Each read's callback passes its service, its function code and the raw reply
 * bytes to TriggerService, which fans them out through HandleResponse.
 */
using System;
using System.Collections.Generic;
using Extension.Lorvivia.Interfaces;
using Extension.Lorvivia.Model;
using Extension.Lorvivia.Model.Services;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Utils;
using Knx.Bus.Common;

namespace Extension.Lorvivia.Communication
{
    internal class LorviviaCommunicationController : ILorviviaCommunicationController
    {
        private readonly ICommunicationController _communicationController;
        private readonly IEnumerable<IResponseDispatcher> _responseDispatchers;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IConnectionController _connectionController;
        /// <summary>
        /// RequestsProvider holds only constants, so one instance built here serves every request
        /// this controller makes.
        /// </summary>
        private readonly RequestsProvider _requestsProvider = new RequestsProvider();

        public LorviviaCommunicationController(ICommunicationController communicationController,
            IEnumerable<IResponseDispatcher> responseDispatchers,
            IMessageBoxService messageBoxService,
            IConnectionController connectionController)
        {
            _communicationController = communicationController;
            _responseDispatchers = responseDispatchers;
            _messageBoxService = messageBoxService;
            _connectionController = connectionController;
        }

        /// <summary>
        /// Built anew on each call, so each schedule gets its own operation named
        /// CheckProgrammingStatus; the result callback discards the value, and the numeric
        /// arguments pass unchanged to ReadProperty.
        /// </summary>
        private IOperation CreateReadProgrammingStatusRequest()
        {
            return ((IChainable) new OperationBasedBuilder())
                .ReadProperty(0x05, 0x04, 0x01, PropertyDataType.PDT_UNSIGNED_CHAR, (result) => { }, 1)
                .BuildOperation("CheckProgrammingStatus", null);
        }

        public void EnableGeneralPageProperties(bool scheduleRemoteNameReading, Action<byte[]> remoteNameReadAction)
        {
            // Clear runs before Schedule, so work still queued from an earlier page is dropped
            // before this read is added.
            _communicationController.PrioritizedExecutor.Clear();
            _communicationController.Schedule(CreateReadProgrammingStatusRequest(),
                Priority.Medium, ExecutionMode.BlockingSync);
        }

        public void EnableControlProperties()
        {
            // Each callback tags the reply with the same service and code its request sent, so
            // dispatchers can match them: for example, GetForceOperationState is 0x06 and its
            // callback passes 0x06, and ReadStatus is 0x00 under FunctionService.
            var readStatusRequest = _requestsProvider.CreateReadStatusRequest(result =>
            {
                TriggerService(Model.Service.FunctionService, 0x00, result);
            });

            var readForceModeRequest = _requestsProvider.CreateReadDeviceService(DeviceService.GetForceOperationState,
                result => { TriggerService(Model.Service.DeviceService, 0x06, result); });
            var readWindowContactStateRequest =
                _requestsProvider.CreateReadDeviceService(DeviceService.GetWindowContactState,
                    result => { TriggerService(Model.Service.DeviceService, 0x0A, result); });
            var readPresenceStateRequest = _requestsProvider.CreateReadDeviceService(DeviceService.GetPresenceState,
                result => { TriggerService(Model.Service.DeviceService, 0x0E, result); });
            var readCommunicationObjectStateRequest =
                _requestsProvider.CreateReadDeviceService(DeviceService.GetComObjectValueFromDelaySwitchOff,
                    result => { TriggerService(Model.Service.DeviceService, 0x12, result); });
            var tempLimitStateRequest = _requestsProvider.CreateReadDeviceService(DeviceService.GetTempLimitState,
                result => { TriggerService(Model.Service.DeviceService, 0x01, result); });

            _communicationController.PrioritizedExecutor.Clear();
            // The requests are passed in this array order, with the programming-status check last,
            // and the batch shares one priority and execution mode.
            _communicationController.PrioritizedExecutor.Schedule(new IOperationRequest[]
            {
                readStatusRequest,
                readForceModeRequest,
                readWindowContactStateRequest,
                readPresenceStateRequest,
                readCommunicationObjectStateRequest,
                tempLimitStateRequest,
                new OperationRequest(CreateReadProgrammingStatusRequest())
            },
                Priority.Medium, ExecutionMode.BlockingSync);
        }

        /// <summary>
        /// The raw bytes are passed on as received; each dispatcher decides from the service and
        /// function code whether the reply is its own.
        /// </summary>
        private void TriggerService(Model.Service service, byte function, IEnumerable<byte> rawBytes)
        {
            _responseDispatchers.ForEach(r => r.HandleResponse(service, function, rawBytes));
        }
    }
}
