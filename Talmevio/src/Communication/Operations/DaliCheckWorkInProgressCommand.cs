/*
 * Polls a gateway every half second until it stops reporting work in progress, then publishes the
 * final status on DaliWorkInProgressEvent. The loop also stops on a failed read, a Break status
 * published on the same event, a disconnect, or a timeout. How the flag is read depends on
 * CommunicationMode: four-step mode reads a response value, other modes read the command property
 * and take its first value.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Extension.DALI;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.Operations
{
    public class DaliCheckWorkInProgressCommand : DaliOperationBase
    {
        public DaliCheckWorkInProgressCommand(IOperationRequest operationRequest, DeviceInfo deviceInfo, IEventAggregator eventAggregator)
            : base(operationRequest, deviceInfo, eventAggregator)
        {
            // Handlers are attached before Execute runs, so a Break or disconnect published during
            // polling stops the loop; the disconnect handler runs on the publisher thread, so its
            // flag is set before Publish returns.
            EventAggregator.GetEvent<DaliWorkInProgressEvent>().Subscribe(OnWorkInProgressReadEvent);
            EventAggregator.GetEvent<Base.Events.DisconnectEvent>().Subscribe(e => _isClosingConnection = true, 
                                                                                ThreadOption.PublisherThread);
            _shouldBreakTheLoop = false;
        }

        private bool _shouldBreakTheLoop;
        private bool _isClosingConnection;

        public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRates)
        {
            // First throws if no property in DeviceInfo matches name, index, object id and data,
            // so DeviceInfoProperty must be one of DeviceInfo's properties.
            var deviceInfoProperty =
                DeviceInfo.Properties.First(p => p.Name == DeviceInfoProperty.Name && p.Index == DeviceInfoProperty.Index &&
                    p.ObjectId == DeviceInfoProperty.ObjectId && p.Data == DeviceInfoProperty.Data);

            var startTime = DateTime.Now;
            // The result is always Completed with a null value, whatever ends the loop; the
            // outcome is reported only through the event.
            var operationResult = new OperationResult(deviceInfoProperty, null, ExecutionResult.Completed);
            
            var daliWorkInProgressEvent = EventAggregator.GetEvent<DaliWorkInProgressEvent>();
            
            int workFlag;
            bool readSucceeded;
            // A read is made before the flags are checked on each pass, so even a pending stop
            // costs one more read; each pass publishes WorkInProgress and blocks the calling
            // thread for 0.5 seconds.
            while ((readSucceeded = TryGetResponse(deviceAccess, out workFlag)) && !_shouldBreakTheLoop && !_isClosingConnection && 
                IsWorkInProgress(workFlag) && !IsTimeout(startTime))
            {
                daliWorkInProgressEvent.Publish(DaliWorkInProgressEvent.ResponseStatus.WorkInProgress);
                Thread.Sleep(TimeSpan.FromSeconds(0.5));
            }

            // After a break or disconnect no status is published; otherwise a failed read or
            // elapsed time gives WorkInProgressTimeout, and anything else gives WorkDone.
            if (!_shouldBreakTheLoop && !_isClosingConnection)
            {
                daliWorkInProgressEvent.Publish(!readSucceeded || IsTimeout(startTime)
                                    ? DaliWorkInProgressEvent.ResponseStatus.Timeout
                                    : DaliWorkInProgressEvent.ResponseStatus.ReceivedResponce);
            }

            // IsInitialized is left unset when the connection is closing.
            if (!_isClosingConnection)
            {
                IsInitialized = true;
            }

            return new List<OperationResult> { operationResult };

        }

        /// <summary>
        /// Only Break matters; the statuses this command publishes itself on the same event are
        /// ignored here.
        /// </summary>
        private void OnWorkInProgressReadEvent(DaliWorkInProgressEvent.ResponseStatus status)
        {
            if (status == DaliWorkInProgressEvent.ResponseStatus.Break)
            {
                _shouldBreakTheLoop = true;
            }
        }

        private bool TryGetResponse(IDeviceAccess deviceAccess, out int result)
        {
            switch (CommunicationMode)
            {
                case CommunicationModes.FourSteps:
                    return TryGetResponseInFourStepsMode(deviceAccess, out result);
                default:
                    return TryGetResponseInTwoStepMode(deviceAccess, out result);
            }
        }

        private bool TryGetResponseInFourStepsMode(IDeviceAccess deviceAccess, out int result)
        {
            var response = ReadResponse(deviceAccess);
            if (response == null || response.Value == null)
            {
                result = 0;
                return false;
            }
            result = (int)response.Value;

            return true;
        }

        private bool TryGetResponseInTwoStepMode(IDeviceAccess deviceAccess, out int result)
        {
            result = 0;
            var readWorkInProgressCommand = ReadCommand(deviceAccess, DeviceInfoProperty);

            // The bus answers with bytes (as DaliOperationBase reads the same property); a missing
            // or empty value counts as a failed read, which ends polling.
            var rawValues = readWorkInProgressCommand?.Value as int[]
                ?? (readWorkInProgressCommand?.Value as byte[])?.Select(b => (int)b).ToArray();
            if (rawValues == null || rawValues.Length == 0)
            {
                return false;
            }

            result = rawValues[0];

            return true;
        }
    }
}
