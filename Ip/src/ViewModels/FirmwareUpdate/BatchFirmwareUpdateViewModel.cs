/*
 * The firmware update dialog for the selected devices: each device with the newest local firmware
 * of its type; Start updates them all at once, shows each device's steps as they are reported and
 * searches the network again at the end; Cancel stops the running updates, or afterwards closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Interfaces;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils.Firewall;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.FirmwareUpdate
{
    public class BatchFirmwareUpdateViewModel : ViewModelBase, ICancellableViewModel
    {
        private readonly IBatchFirmwareUpdater _batchFirmwareUpdater;
        private readonly IEventAggregator _eventAggregator;
        private readonly IIPDevicesListRefresher _devicesListRefresher;
        private readonly IFirewallChecker _firewallChecker;
        private readonly IFirmwareUpdateNotificationReceiverHttpHostFactory _notificationReceiverHttpHostFactory;
        private bool _isRunning;
        private string _warning;

        public BatchFirmwareUpdateViewModel(IBatchFirmwareUpdater batchFirmwareUpdater, IEnumerable<IUpdateableDevice> devices, IFirmwareProvider firmwareProvider,
            IEventAggregator eventAggregator, IIPDevicesListRefresher devicesListRefresher, IFirewallChecker firewallChecker,
            IFirmwareUpdateNotificationReceiverHttpHostFactory notificationReceiverHttpHostFactory, IBranding branding, IPathUtils pathUtils, IFilter filter,
            IDiscoveryService discoveryService)
        {
            _batchFirmwareUpdater = batchFirmwareUpdater;
            _eventAggregator = eventAggregator;
            _devicesListRefresher = devicesListRefresher;
            _firewallChecker = firewallChecker;
            _notificationReceiverHttpHostFactory = notificationReceiverHttpHostFactory;
            Caption = "FirmwareUpdate".Localized();
            // If no firmware list is available, an empty array is used, so every item starts
            // without firmware instead of throwing. The array is built once and shared by all
            // items.
            var firmwares = firmwareProvider.AvailableFirmwares?.ToArray() ?? new Firmware.Firmwares.IFirmware[0];
            // Items is fixed at construction. Progress events are later matched against these
            // items' Device objects.
            Items = devices.Select(d => new FirmwareUpdateItemViewModel(d, firmwares)).ToArray();
        }

        public IReadOnlyList<FirmwareUpdateItemViewModel> Items { get; }

        public bool IsRunning
        {
            get { return _isRunning; }
            private set { _isRunning = value; OnPropertyChanged(nameof(IsRunning)); }
        }

        public string Warning
        {
            get { return _warning; }
            private set { _warning = value; OnPropertyChanged(nameof(Warning)); }
        }

        public async Task Start()
        {
            // Only items that have a firmware take part; the others keep their state and are not
            // sent to the updater.
            var updates = Items.Where(i => i.Firmware != null).ToArray();
            // With nothing to update, the method returns before IsRunning is set, so no update
            // runs and no new search starts.
            if (!updates.Any())
            {
                Warning = "NoFirmwareForSelectedDevices".Localized();
                return;
            }
            // Reset comes before the port check so that the PortBase read next is the one this run
            // uses.
            _notificationReceiverHttpHostFactory.Reset();
            // A failed check only sets a warning and the update still goes on. FirewallChecker
            // counts any failure to listen on the port as blocked, including a port already in
            // use.
            if (!_firewallChecker.IsIncomingTrafficAllowed(_notificationReceiverHttpHostFactory.PortBase))
            {
                Warning = "NotificationPortIsBlocked".Localized();
            }
            IsRunning = true;
            // The handler is attached before UpdateAsync starts so early steps are not missed. It
            // is removed in the finally block so a failing run does not leave it on the shared
            // updater.
            _batchFirmwareUpdater.FirmwareUpdateEvent += OnFirmwareUpdateEvent;
            try
            {
                var results = await _batchFirmwareUpdater.UpdateAsync(updates.Select(i => Tuple.Create(i.Device, i.Firmware)));
                foreach (var item in updates)
                {
                    // The final result of each device overwrites the step state set by
                    // OnFirmwareUpdateEvent. The results must contain every device that was passed
                    // in.
                    item.State = results[item.Device];
                }
            }
            finally
            {
                _batchFirmwareUpdater.FirmwareUpdateEvent -= OnFirmwareUpdateEvent;
                IsRunning = false;
            }
            // The new search runs only when UpdateAsync completes. If it throws, the finally block
            // still clears IsRunning and the exception propagates without a search.
            _devicesListRefresher.Search();
        }

        private void OnFirmwareUpdateEvent(object sender, FirmwareUpdateEventArgs e)
        {
            // Matching is by reference identity, so only events carrying the exact device objects
            // held by Items are shown; all others are ignored.
            var item = Items.FirstOrDefault(i => ReferenceEquals(i.Device, e.Device));
            if (item == null)
            {
                return;
            }
            // Every result other than Failed shows as Updating, even on the last step; the
            // finished state comes from the results in Start. A Failed event sets Error and marks
            // Report.Error as Failed.
            item.State = e.Result == FirmwareUpdateActionResult.Failed ? FirmwareUpdaterState.Error : FirmwareUpdaterState.Updating;
            item.Report.StepNumber = (int)e.Step;
            // When the event has no message, the step's name is shown instead.
            item.Report.Message = e.Message ?? e.Step.ToString();
            item.Report.Error = e.Result == FirmwareUpdateActionResult.Failed ? FileUploadResult.Failed : FileUploadResult.None;
        }

        public ICanCancelController CanCancelController { get; set; }

        public ViewModelBase AdditionalButtons => null;

        public string CancelButtonCaption => IsRunning ? "Cancel".Localized() : "Close".Localized();

        public Visibility CancelButtonVisibility => Visibility.Visible;

        /// <summary>
        /// Cancelling is always allowed, both during and after a run.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// While updates run, cancels them; afterwards closes the dialog.
        /// </summary>
        public void Cancel()
        {
            // While running, Cancel only asks the updater to stop and keeps the dialog open.
            // Start's finally block then clears IsRunning, so the next Cancel takes the closing
            // path.
            if (IsRunning)
            {
                _batchFirmwareUpdater.Cancel();
                return;
            }
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }
    }
}
