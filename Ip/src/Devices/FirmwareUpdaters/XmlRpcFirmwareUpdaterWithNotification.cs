/*
 * Follows a device's firmware update through the progress notifications it sends back.
 * SetUpdateProcess receives each step, maps its status code to success or failure, and reports the
 * result through update events and messages. UpdateProgress then either completes, stops, or
 * announces the next step. Gaps between notifications are logged, and a timer can report a
 * communication timeout when no step arrives within the limit. Cancellation and failure both stop
 * the notification server.
 */
using System;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Ip.Communication;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Utils;
using System.Net;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using System.Timers;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    class XmlRpcFirmwareUpdaterWithNotification : XmlRpcFirmwareUpdater
    {
        /// <summary>
        /// DateTime.MinValue means no notification has been seen yet, so the first gap is not
        /// logged.
        /// </summary>
        private DateTime _timeOfLastNotification = DateTime.MinValue;
        /// <summary>
        /// 180 000 milliseconds, three minutes, used as the timer interval.
        /// </summary>
        private const int MaxTimeBetweenUpdateSteps = 180*1000;
        private Timer _timeoutTimer;

        public XmlRpcFirmwareUpdaterWithNotification(IIprs3xxOperationsFactory operationsFactory, IFirmwareUpdateNotificationReceiverHttpHostFactory firmwareUpdateNotificationReceiverHttpHostFactory, ISleepService sleepService) : base(operationsFactory, firmwareUpdateNotificationReceiverHttpHostFactory, sleepService)
        {
        }

        public override int SetUpdateProcess(int sessionId, int action, int step, int totalSteps, int timeout, int statusCode, string description)
        {
            Console.WriteLine("Session: {0}, Action: {1}, Step: {2}, Status: {3}, Description: {4}", sessionId, action, step, statusCode, description);
            ReportTimeSinceLastUpdateNotification();
            CurrentFirmwareUpdateStep = (FirmwareUpdateStep)action;
            // Only a status code of 0 counts as success; any other value fails the step.
            var status = statusCode==0 ? FirmwareUpdateActionResult.Succeeded : FirmwareUpdateActionResult.Failed;
            if (status == FirmwareUpdateActionResult.Failed)
            {
                if (action == (int)FirmwareUpdateStep.DownloadAps || action == (int)FirmwareUpdateStep.RestoreAps) // Download APS or Restore APS may fail sometimes, if ETS configuration in device is broken
                {
                    AddMessage(new MessageWithLevel { MessageLevel = lanleLor.Utils.MessageLevel.Warning, Message = "Warning: ETS Parameters in the device could not be restored. Please use the ETS and download the application program into the device." });
                    Logger.LogWarning("Warning reported during action {0}. Warning: {1}", action, UpdateStepsMetadata.GetMessage(step, statusCode));
                    // Downgraded to success after the warning, so these two actions do not end the
                    // update.
                    status = FirmwareUpdateActionResult.Succeeded;
                }
            }
            // Checked before the failure branch, so a cancellation notification ends the update as
            // Cancelled whatever its status, and the progress update below is skipped.
            if (CurrentFirmwareUpdateStep == FirmwareUpdateStep.CancellingUpdate)
            {
                FirmwareUpdaterState = FirmwareUpdaterState.Cancelled;
                StopNotificationServer();
                return statusCode;
            }
            else if (status == FirmwareUpdateActionResult.Failed)
            {
                // After the error is reported, control still reaches UpdateProgress, where the
                // failure ends progress handling.
                FirmwareUpdaterState = FirmwareUpdaterState.Error;
                OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, status, UpdateStepsMetadata.GetMessage(step, statusCode));
                AddMessage(new MessageWithLevel { MessageLevel = lanleLor.Utils.MessageLevel.Error, Message = string.Format("Error: {0}", UpdateStepsMetadata.GetMessage(step, statusCode))});
                StopNotificationServer();
            } else
            {
                OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, status);
                if (step == totalSteps)
                {
                    // Only a successful final step, such as step 6 of 6, finishes the IP CPU
                    // update.
                    UpdateIpCpuFinished(statusCode);
                }
            }
            UpdateProgress(CurrentFirmwareUpdateStep, status, step, totalSteps);
            return statusCode;
        }

        /// <summary>
        /// There are three outcomes. A successful last step sets progress to 100. A failed last
        /// step, or any failure, only calls StopTimeout. Otherwise the timeout is reset, progress
        /// is refreshed, and, if the current step's enum value carries a next-step attribute, that
        /// next step is announced as InProgress.
        /// </summary>
        private void UpdateProgress(FirmwareUpdateStep currentStep, FirmwareUpdateActionResult resultFromPreviousStep, int step, int totalSteps)
        {
            if (step == totalSteps && resultFromPreviousStep == FirmwareUpdateActionResult.Succeeded)
            {
                StopTimeout();
                UpdateProgress(100, string.Empty);
                return;
            }
            else if (step == totalSteps || resultFromPreviousStep == FirmwareUpdateActionResult.Failed)
            {
                StopTimeout();
                return;
            }
            ResetTimeout();
            UpdateProgress(null);
            IpxsNativeFirmwareUpdateNextStepAttribute nextStepAttribute = ReflectionUtils.ExtractAttributeFromEnumValue<IpxsNativeFirmwareUpdateNextStepAttribute>(currentStep);
            if (nextStepAttribute == null)
                return;
            OnFirmwareUpdateEvent(nextStepAttribute.NextEvent, FirmwareUpdateActionResult.InProgress);
        }

        /// <summary>
        /// Starts a System.Timers.Timer whose Elapsed handler runs on a thread-pool thread and,
        /// because AutoReset defaults to true, fires again every interval until it is stopped.
        /// Resetting _timeOfLastNotification first makes the first logged gap count from the start.
        /// </summary>
        private void StartTimeout()
        {
            _timeOfLastNotification = DateTime.Now;
            _timeoutTimer = new Timer(MaxTimeBetweenUpdateSteps)
            {
                Enabled = true
            };
            _timeoutTimer.Elapsed += (s, e) =>
            {
                ReportTimeSinceLastUpdateNotification();
                Logger.LogInfo("Timeout occured at {0}", e.SignalTime.ToLongTimeString());
                Logger.LogError("Global communication timeout occured when updating device {0}. Current step {1}", DeviceToBeUpdated.IPAddress, CurrentFirmwareUpdateStep);
                // Reports the current step as failed with the localized timeout text, then raises
                // the timeout event for DeviceToBeUpdated.
                OnFirmwareUpdateEvent(CurrentFirmwareUpdateStep, FirmwareUpdateActionResult.Failed, LocalizableStrings.Instance.GetString("DeviceCommunicationTimeout"));
                OnDeviceCommunicationTimeout(this, DeviceToBeUpdated);
            };
            _timeoutTimer.Start();
            Logger.LogDebug(null, "Starting global firmware update timeout timer");
        }

        private void StopTimeout()
        {
        }
        private void ResetTimeout()
        {
        }

        /// <summary>
        /// Logs the time since the previous call, whether that came from a notification or the
        /// timer, and then records now as the new reference point.
        /// </summary>
        private void ReportTimeSinceLastUpdateNotification()
        {
            var now = DateTime.Now;
            if (_timeOfLastNotification != DateTime.MinValue)
            {
                var span = now.Subtract(_timeOfLastNotification);
                Logger.LogInfo("Time from last notification: {0}", span);
            }
            _timeOfLastNotification = now;
        }
    }
}
