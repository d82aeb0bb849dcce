/*
 * Runs one firmware updater per device (as the updater provider picks it), all at once, forwards
 * their step events and collects how each update ended. Cancel cancels every running update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30.Types;

namespace lanleLor.Ip.IPRS30
{
    /// <summary>
    /// Each job runs Update on a pool thread with the updater the provider returns for its device.
    /// While the job runs, that updater sits in _runningUpdaters and its step events are re-raised
    /// here; IsRunning and Cancel read that shared list under its lock.
    /// </summary>
    public class BatchFirmwareUpdater : IBatchFirmwareUpdater
    {
        private readonly IFirmwareUpdaterProvider _firmwareUpdaterProvider;
        private readonly List<IFirmwareUpdater> _runningUpdaters = new List<IFirmwareUpdater>();

        public BatchFirmwareUpdater(IFirmwareUpdaterProvider firmwareUpdaterProvider)
        {
            _firmwareUpdaterProvider = firmwareUpdaterProvider;
        }

        public event EventHandler<FirmwareUpdateEventArgs> FirmwareUpdateEvent;

        public bool IsRunning
        {
            get { lock (_runningUpdaters) { return _runningUpdaters.Any(); } }
        }

        public async Task<IDictionary<IUpdateableDevice, FirmwareUpdaterState>> UpdateAsync(IEnumerable<Tuple<IUpdateableDevice, IFirmware>> updates)
        {
            var jobs = updates.ToArray();
            // Task.WhenAll keeps the job order, so states[i] belongs to jobs[i]; if any update
            // throws, the await rethrows once all jobs have ended, and no results are returned.
            var states = await Task.WhenAll(jobs.Select(job => Task.Run(() => Update(job.Item1, job.Item2))));
            var results = new Dictionary<IUpdateableDevice, FirmwareUpdaterState>();
            for (var i = 0; i < jobs.Length; i++)
            {
                // A device listed twice keeps the state of its later job.
                results[jobs[i].Item1] = states[i];
            }
            return results;
        }

        private FirmwareUpdaterState Update(IUpdateableDevice device, IFirmware firmware)
        {
            var updater = _firmwareUpdaterProvider.GetFirmwareUpdater(device);
            // Subscribing before the update starts and unsubscribing in finally means no step
            // event is missed and the handler does not outlive the job.
            updater.FirmwareUpdateEvent += ForwardFirmwareUpdateEvent;
            lock (_runningUpdaters)
            {
                _runningUpdaters.Add(updater);
            }
            try
            {
                return updater.Update(device, firmware);
            }
            finally
            {
                updater.FirmwareUpdateEvent -= ForwardFirmwareUpdateEvent;
                lock (_runningUpdaters)
                {
                    _runningUpdaters.Remove(updater);
                }
            }
        }

        private void ForwardFirmwareUpdateEvent(object sender, FirmwareUpdateEventArgs e)
        {
            // The sender stays the individual updater, not this batch.
            FirmwareUpdateEvent?.Invoke(sender, e);
        }

        public void Cancel()
        {
            IFirmwareUpdater[] running;
            lock (_runningUpdaters)
            {
                // The snapshot taken under the lock lets the Cancel calls run outside it, so
                // updaters that remove themselves meanwhile neither block nor change the loop.
                running = _runningUpdaters.ToArray();
            }
            foreach (var updater in running)
            {
                updater.Cancel();
            }
        }
    }
}
