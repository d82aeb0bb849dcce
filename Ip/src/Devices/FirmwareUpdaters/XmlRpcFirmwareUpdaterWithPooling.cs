/*
 * Follows the update by reading the device's update log (GetLastUpdateLog) every half second
 * instead of waiting for notifications: each new entry is handled as a notification. When the
 * device has restarted its IP CPU, its firmware version is read back, which finishes the update;
 * a log that shows no end within 600 readings fails the update.
 */
using System;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Ip.Communication;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    public class XmlRpcFirmwareUpdaterWithPooling : XmlRpcFirmwareUpdater
    {
        private const int MaxPolls = 600;

        public XmlRpcFirmwareUpdaterWithPooling(IIprs3xxOperationsFactory operationsFactory, IFirmwareUpdateNotificationReceiverHttpHostFactory firmwareUpdateNotificationReceiverHttpHostFactory, ISleepService sleepService)
            : base(operationsFactory, firmwareUpdateNotificationReceiverHttpHostFactory, sleepService)
        {
        }

        protected override void WaitForUpdateEnd()
        {
            var handledEntries = 0;
            for (var poll = 0; poll < MaxPolls && FirmwareUpdaterState == FirmwareUpdaterState.Updating && !IsCancelRequested; poll++)
            {
                var entries = new UpdateLog(FirmwareOperations.GetLastUpdateLog()).Entries;
                foreach (var entry in entries.Skip(handledEntries))
                {
                    SetUpdateProcess(entry.SessionId, entry.Action, entry.Step, entry.TotalSteps, 0, entry.StatusCode, entry.Description);
                    if (FirmwareUpdaterState != FirmwareUpdaterState.Updating)
                    {
                        return;
                    }
                    if (entry.Action == (int)FirmwareUpdateStep.RestartingIpCpu)
                    {
                        SleepService.Sleep(WaitingStep);
                        var version = FirmwareOperations.GetIpCpuFwVersion();
                        Logger.LogInfo("Device restarted with IP CPU firmware {0}", version);
                        SetUpdateProcess(entry.SessionId, entry.Action, entry.TotalSteps, entry.TotalSteps, 0, 0, "Update finished");
                        return;
                    }
                }
                handledEntries = Math.Max(handledEntries, entries.Count);
                SleepService.Sleep(WaitingStep);
            }
            if (IsCancelRequested && FirmwareUpdaterState == FirmwareUpdaterState.Updating)
            {
                FirmwareUpdaterState = FirmwareUpdaterState.Cancelled;
            }
            else if (FirmwareUpdaterState == FirmwareUpdaterState.Updating)
            {
                Fail("The device's update log did not show the end of the update in time.");
            }
        }
    }
}
