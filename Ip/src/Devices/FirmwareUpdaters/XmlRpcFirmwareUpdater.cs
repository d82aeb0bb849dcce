/*
 * Updates a device's firmware over XML-RPC: opens the notification end point the device reports
 * to, starts an update session on the device, transfers the firmware file in chunks and then
 * waits until the update has ended (finished, failed or cancelled). The device's progress arrives
 * through SetUpdateProcess: each step is reported as an update event, a failed step ends the update
 * with an error, the last step finishes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    /// <summary>
    /// Also serves as the notification handler. The receiver service is built with this instance,
    /// so device notifications arrive in SetUpdateProcess while Update blocks, and both paths
    /// change the same state fields.
    /// </summary>
    public class XmlRpcFirmwareUpdater : IFirmwareUpdater, IUpdateNotificationHandler
    {
        /// <summary>
        /// Bytes per TransferFile call. A 10,000-byte file goes as chunks of 4096, 4096 and 1808
        /// bytes.
        /// </summary>
        protected const int ChunkSize = 4096;
        protected const int WaitingStep = 500;

        private readonly IIprs3xxOperationsFactory _operationsFactory;
        private readonly IFirmwareUpdateNotificationReceiverHttpHostFactory _notificationReceiverHttpHostFactory;
        private readonly List<MessageWithLevel> _messages = new List<MessageWithLevel>();
        private IFirmwareUpdateNotificationReceiverHttpHost _notificationReceiver;
        /// <summary>
        /// Volatile because Cancel sets it from outside Update, which is blocked in its loops, and
        /// those loops must see the new value.
        /// </summary>
        private volatile bool _cancelRequested;

        public XmlRpcFirmwareUpdater(IIprs3xxOperationsFactory operationsFactory, IFirmwareUpdateNotificationReceiverHttpHostFactory firmwareUpdateNotificationReceiverHttpHostFactory, ISleepService sleepService)
        {
            _operationsFactory = operationsFactory;
            _notificationReceiverHttpHostFactory = firmwareUpdateNotificationReceiverHttpHostFactory;
            SleepService = sleepService;
        }

        public event EventHandler<FirmwareUpdateEventArgs> FirmwareUpdateEvent;

        public event EventHandler<DeviceCommunicationTimeoutEventArgs> DeviceCommunicationTimeout;

        public event EventHandler ProgressChanged;

        protected lanleLor.Base.Logger.Logger Logger { get; } = lanleLor.Base.Logger.Logger.GetLogger();

        protected ISleepService SleepService { get; }

        protected IFirmwareOperations FirmwareOperations { get; private set; }

        protected int SessionId { get; private set; }

        public IUpdateableDevice DeviceToBeUpdated { get; private set; }

        public FirmwareUpdaterState FirmwareUpdaterState { get; protected set; }

        public FirmwareUpdateStep CurrentFirmwareUpdateStep { get; protected set; }

        public int? Progress { get; private set; }

        public string ProgressMessage { get; private set; }

        public IEnumerable<MessageWithLevel> Messages
        {
            // Returns a copy taken under the lock, so callers can enumerate it while AddMessage is
            // adding entries from notifications.
            get { lock (_messages) { return _messages.ToArray(); } }
        }

        public FirmwareUpdaterState Update(IUpdateableDevice device, IFirmware firmware)
        {
            DeviceToBeUpdated = device;
            FirmwareUpdaterState = FirmwareUpdaterState.Updating;
            // Cleared at the start of each run, so a cancel from an earlier run does not stop this
            // one.
            _cancelRequested = false;
            try
            {
                // The receiver must be listening before StartUpdate, because its address and port
                // are what StartUpdate hands to the device.
                if (!StartNotificationServer(device))
                {
                    return FirmwareUpdaterState;
                }
                FirmwareOperations = _operationsFactory.CreateFirmwareOperationsXmlRpcProxy(device.IPAddress);
                // Random.Next excludes its upper bound, so the id falls in 1..int.MaxValue-1. The
                // same id goes with every chunk.
                SessionId = new Random().Next(1, int.MaxValue);
                CurrentFirmwareUpdateStep = FirmwareUpdateStep.StartingUpdate;
                OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, FirmwareUpdateActionResult.InProgress);
                var endPoint = _notificationReceiver.IPEndPoint;
                var started = FirmwareOperations.StartUpdate(SessionId, endPoint.Address.ToString(), endPoint.Port);
                if (started != 0)
                {
                    Fail($"The device refused to start the update (status {started}).");
                    return FirmwareUpdaterState;
                }
                if (!TransferFile(firmware.ReadContent()))
                {
                    return FirmwareUpdaterState;
                }
                // Reached only when every chunk was accepted. The rest of the update runs on the
                // device and is tracked through SetUpdateProcess.
                WaitForUpdateEnd();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Firmware update of {0} failed", device.IPAddress);
                Fail(e.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns. Calling it after Fail or the
                // last step has already stopped the receiver does nothing.
                StopNotificationServer();
            }
            return FirmwareUpdaterState;
        }

        public void Cancel()
        {
            _cancelRequested = true;
            try
            {
                // Null-conditional because Cancel may come before Update has created the proxy.
                // Errors are only logged, since the flag alone already stops the transfer and wait
                // loops.
                FirmwareOperations?.CancelUpdate();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Cancelling the firmware update of {0} failed", DeviceToBeUpdated?.IPAddress);
            }
        }

        /// <summary>
        /// Checks are made in this order: a cancelling step ends the update regardless of status,
        /// then a nonzero status fails it, then the step counts as succeeded. The returned value is
        /// always the status code received.
        /// </summary>
        public virtual int SetUpdateProcess(int sessionId, int action, int step, int totalSteps, int timeout, int statusCode, string description)
        {
            CurrentFirmwareUpdateStep = (FirmwareUpdateStep)action;
            if (CurrentFirmwareUpdateStep == FirmwareUpdateStep.CancellingUpdate)
            {
                FirmwareUpdaterState = FirmwareUpdaterState.Cancelled;
                StopNotificationServer();
                return statusCode;
            }
            if (statusCode != 0)
            {
                // The failure text comes from UpdateStepsMetadata, looked up by the step number
                // and status code.
                OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, FirmwareUpdateActionResult.Failed, UpdateStepsMetadata.GetMessage(step, statusCode));
                Fail(UpdateStepsMetadata.GetMessage(step, statusCode));
                return statusCode;
            }
            OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, FirmwareUpdateActionResult.Succeeded, description);
            // Only the last step finishes the update. Status is 0 here, so the state becomes
            // Finished. Example: step 4 of 4 gives Finished and 100.
            if (step == totalSteps)
            {
                UpdateIpCpuFinished(statusCode);
                UpdateProgress(100, string.Empty);
            }
            else
            {
                // Integer division: step 3 of 4 gives 75, and step 1 of 3 gives 33. A total of
                // zero or less gives null, which keeps the previous Progress but still updates the
                // message.
                UpdateProgress(totalSteps > 0 ? step * 100 / totalSteps : (int?)null, description);
            }
            return statusCode;
        }

        /// <summary>
        /// Waits until the device's notifications have ended the update (or a cancel was asked).
        /// </summary>
        protected virtual void WaitForUpdateEnd()
        {
            // Only SetUpdateProcess, Fail or OnDeviceCommunicationTimeout move the state off
            // Updating, so with neither a notification nor Cancel this loop keeps sleeping.
            while (FirmwareUpdaterState == FirmwareUpdaterState.Updating && !_cancelRequested)
            {
                SleepService.Sleep(WaitingStep);
            }
            // If the device had already ended the update, its state stays and the cancel is not
            // recorded over it.
            if (_cancelRequested && FirmwareUpdaterState == FirmwareUpdaterState.Updating)
            {
                FirmwareUpdaterState = FirmwareUpdaterState.Cancelled;
            }
        }

        protected bool IsCancelRequested => _cancelRequested;

        private bool TransferFile(byte[] content)
        {
            CurrentFirmwareUpdateStep = FirmwareUpdateStep.CopyFirmware;
            // Ceiling division. Math.Max makes an empty file still send one empty chunk, flagged
            // as the last one.
            var chunks = Math.Max(1, (content.Length + ChunkSize - 1) / ChunkSize);
            for (var i = 0; i < chunks; i++)
            {
                // Cancel is checked before each chunk, so a chunk already being sent completes
                // first.
                if (_cancelRequested)
                {
                    FirmwareUpdaterState = FirmwareUpdaterState.Cancelled;
                    return false;
                }
                var chunk = content.Skip(i * ChunkSize).Take(ChunkSize).ToArray();
                // The flag marks the final chunk. i is the chunk's index, counted from 0.
                var result = FirmwareOperations.TransferFile(SessionId, i == chunks - 1, i, chunk);
                if (result != 0)
                {
                    Fail($"The device refused part {i + 1} of {chunks} of the firmware file (status {result}).");
                    return false;
                }
            }
            return true;
        }

        private bool StartNotificationServer(IUpdateableDevice device)
        {
            _notificationReceiver = _notificationReceiverHttpHostFactory.CreateNotificationReceiver(new Iprs3NotificationReceiverService(this), device.IPAddressUsedToFindDevice, device);
            var started = false;
            // started is read right after Start returns, so it is true only if the success
            // callback ran by then.
            _notificationReceiver.Start(() => started = true, e =>
            {
                Logger.LogError(e, "The notification receiver for {0} could not start", device.IPAddress);
                Fail(e.Message);
            });
            return started;
        }

        protected void UpdateIpCpuFinished(int statusCode)
        {
            FirmwareUpdaterState = statusCode == 0 ? FirmwareUpdaterState.Finished : FirmwareUpdaterState.Error;
            StopNotificationServer();
            // Runs after the state is set, so a refresh that throws still leaves Finished or Error
            // in place.
            DeviceToBeUpdated?.RefreshProperties();
        }

        protected void StopNotificationServer()
        {
            // Takes the field and clears it before stopping, so a second call finds null and does
            // nothing.
            var receiver = _notificationReceiver;
            _notificationReceiver = null;
            receiver?.Stop();
            receiver?.Dispose();
        }

        protected void Fail(string message)
        {
            // Setting Error ends the wait loops, and the message shows up in Messages.
            FirmwareUpdaterState = FirmwareUpdaterState.Error;
            AddMessage(new MessageWithLevel { MessageLevel = MessageLevel.Error, Message = message });
            StopNotificationServer();
        }

        protected void AddMessage(MessageWithLevel message)
        {
            lock (_messages)
            {
                _messages.Add(message);
            }
        }

        protected void UpdateProgress(int? progress, string message = null)
        {
            if (progress.HasValue)
            {
                // A null progress leaves the last known percentage in place.
                Progress = progress;
            }
            if (message != null)
            {
                ProgressMessage = message;
            }
            // Raised even when neither value changed.
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void OnFirmwareUpdateEvent(FirmwareUpdateStep step, FirmwareUpdateActionResult result, string message = null)
        {
            FirmwareUpdateEvent?.Invoke(this, new FirmwareUpdateEventArgs(DeviceToBeUpdated, step, result, message));
        }

        protected void OnDeviceCommunicationTimeout(object sender, IUpdateableDevice device)
        {
            // Error ends WaitForUpdateEnd. The event's sender is the caller-given sender, not this
            // updater.
            FirmwareUpdaterState = FirmwareUpdaterState.Error;
            DeviceCommunicationTimeout?.Invoke(sender, new DeviceCommunicationTimeoutEventArgs(device));
        }
    }
}
