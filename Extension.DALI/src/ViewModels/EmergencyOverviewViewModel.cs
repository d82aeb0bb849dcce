/*
 * Keeps one DALI channel's list of emergency device rows, sorted by device number, and fills each
 * row's columns from the reports that arrive for that channel. ManageItems compares each new set
 * of device ids with the previous one. It removes and inserts rows on the dispatcher, switches
 * between the list and the "no devices" message, and asks the device to schedule a cyclic refresh
 * when the set changed. The per-device setters find a row by its Number and ignore other channels
 * and unknown ids. SetEmergencyTestResult branches on LastTestStatus and LastTestType, which only
 * SetEmergencyTestStatus writes, so a row shows results only after a status has been applied to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Extension.DALI.Communication;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using lanleLor.Utils;
using Status = lanleLor.Base.Status;

namespace Extension.DALI.ViewModels
{
    /// <summary>
    /// Rows are created enabled or disabled from IsEnabled, which follows the
    /// SwitchToReadWriteEvent subscription made in the constructor and dropped in Dispose.
    /// </summary>
    public class EmergencyOverviewViewModel : DaliChannelViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _subscriptionToken;
        private readonly IDaliDevice _daliDevice;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Holds the list passed to the last accepted ManageItems call, and is the baseline for the
        /// next comparison.
        /// </summary>
        private IList<int> _previouslyDiscoveredEmergencyDevices = new List<int>();

        public ObservableCollection<EmergencyDeviceRowViewModel> Devices { get; } = new ObservableCollection<EmergencyDeviceRowViewModel>();

        /// <summary>
        /// Starts Hidden while the "no devices" message starts at the enum default, Visible, so an
        /// empty channel shows the message before the first ManageItems call.
        /// </summary>
        private Visibility _emergencyDevicesVisibility = Visibility.Hidden;

        public Visibility EmergencyDevicesVisibility
        {
            get => _emergencyDevicesVisibility;
            private set
            {
                _emergencyDevicesVisibility = value;
                OnPropertyChanged();
            }
        }

        private Visibility _noEmergencyDevicesInformationVisibility;

        public Visibility NoEmergencyDevicesInformationVisibility
        {
            get => _noEmergencyDevicesInformationVisibility;
            private set
            {
                _noEmergencyDevicesInformationVisibility = value;
                OnPropertyChanged();
            }
        }

        public EmergencyOverviewViewModel(byte channel,
            IDaliDevice daliDevice,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService)
        {
            Channel = channel;
            _dispatcherService = dispatcherService;
            _daliDevice = daliDevice;
            _eventAggregator = eventAggregator;

            // A true payload disables this view model and a false one enables it.
            _subscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => IsEnabled = !b);
        }

        public void ManageItems(byte channel, IList<int> usedDeviceIds)
        {
            if (Channel != channel)
                return;

            // SequenceEqual is order-sensitive, so the same ids in another order pass this check;
            // the set differences below are then empty, so no row changes and no refresh follows.
            if (_previouslyDiscoveredEmergencyDevices.SequenceEqual(usedDeviceIds))
            {
                return;
            }

            // Example: previous [1, 3] and incoming [3, 5] give devicesToAdd [5], devicesToChange
            // [1], and the row numbered 1 is removed.
            var devicesToAdd = usedDeviceIds.Except(_previouslyDiscoveredEmergencyDevices).ToArray();
            var devicesToChange = _previouslyDiscoveredEmergencyDevices.Except(usedDeviceIds).ToArray();
            // Matches rows by Number against the incoming ids rather than the stored ids, so any
            // row not in the new list goes.
            var rowsToBeRemoved = Devices.Except(Devices.Where(d => usedDeviceIds.Contains(d.Number))).ToArray();
            _dispatcherService.Invoke(
                () =>
                {
                    foreach (var device in rowsToBeRemoved)
                    {
                        Devices.Remove(device);
                    }

                    foreach (var device in devicesToAdd)
                    {
                        // The insertion index is the count of leading rows whose Number does not
                        // exceed the new id. Example: rows 2 and 7 with new id 5 give index 1, so
                        // ascending order is kept.
                        int index = 0;
                        foreach (var row in Devices.ToArray())
                        {
                            if (row.Number > device)
                            {
                                break;
                            }

                            index++;
                        }

                        // The new row takes the current IsEnabled, so it matches the read/write
                        // state at the time it is created.
                        Devices.Insert(index,
                            new EmergencyDeviceRowViewModel(Channel, device, _daliDevice, _eventAggregator, _dispatcherService, IsEnabled));
                    }

                    // These two visibilities are always opposite, and both are set after the
                    // collection has been changed.
                    EmergencyDevicesVisibility = Devices.Count > 0 ? Visibility.Visible : Visibility.Hidden;
                    NoEmergencyDevicesInformationVisibility =
                        Devices.Count == 0 ? Visibility.Visible : Visibility.Hidden;
                },
                DispatcherPriority.Normal);

            // The baseline is updated after the Invoke call, so the next comparison uses this list
            // whatever the rows show.
            _previouslyDiscoveredEmergencyDevices = usedDeviceIds;
            if (IsActive)
            {
                // A refresh is scheduled only while this view is active, and only when ids were
                // added or dropped.
                if (devicesToAdd.Any() || devicesToChange.Any())
                {
                    _daliDevice.ScheduleCyclicRefreshOfEmergencyDevices(Channel);
                }
            }
        }

        public void SetEmergencyCapabilities(byte channel, int id, bool autoTest)
        {
            if (Channel != channel)
                return;

            // Reports for an id with no row are dropped silently.
            var device = this.Devices.FirstOrDefault(d => d.Number == id);
            if (device != null)
            {
                device.AutoTestPossible = autoTest;
            }
        }

        public void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview)
        {
            if (Channel != channel)
                return;

            var device = this.Devices.FirstOrDefault(d => d.Number == id);
            if (device == null)
                return;

            // LastTestStatus and LastTestType are kept on the row because SetEmergencyTestResult
            // decides its branch from them.
            device.LastTestStatus = emergencyTestStatusOverview.EmergencyTestStatus;
            device.LastTestType = emergencyTestStatusOverview.EmergencyTestType;
            device.LastTest = emergencyTestStatusOverview.EmergencyTestType.Render();
            device.LastTestStatusRendered = emergencyTestStatusOverview.EmergencyTestStatus.Render();
            // An inactive mode is shown as Unavailable, not as a negative status.
            device.RestModeStatus =
                emergencyTestStatusOverview.RestModeActive ? Status.Positive : Status.Unavailable;
            device.InhibitModeStatus =
                emergencyTestStatusOverview.InhibitModeActive ? Status.Positive : Status.Unavailable;
        }

        public void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview)
        {
            if (Channel != channel)
                return;

            var device = this.Devices.FirstOrDefault(d => d.Number == id);
            if (device == null)
                return;

            var passed = LocalizableStrings.Messages["Passed"].ToString();
            var notPassed = LocalizableStrings.Messages["NotPassed"].ToString();
            // When the device reports battery capacity directly, it is taken from
            // ActualBatteryCharge before the test status is checked, so it is set in both branches
            // below.
            if (_daliDevice.Capabilities.HasImmediateInformationAboutBatteryCapacity)
            {
                device.BatteryCapacity = BatteryLevelRenderer.Render(emergencyTestResultOverview.ActualBatteryCharge);
            }

            if (device.LastTestStatus == EmergencyTestStatus.TestCompleted)
            {
                device.AdditionalTestInformationAvailable = true;
                // Function tests judge pass or fail by FunctionTestNotPassed and show the
                // function-test timeout; duration tests below use the endurance flags instead.
                if (device.LastTestType == EmergencyTestType.Function)
                {
                    device.EmergencyTestResult = emergencyTestResultOverview.FunctionTestNotPassed
                        ? notPassed
                        : passed;
                    device.Timeout = emergencyTestResultOverview.FuncitonalTestTimeout.Render();
                    device.ConverterFailure = emergencyTestResultOverview.ConverterFault.Render();
                }
                else if (device.LastTestType == EmergencyTestType.Duration ||
                    device.LastTestType == EmergencyTestType.DurationImmediate)
                {
                    device.EmergencyTestResult = emergencyTestResultOverview.EnduranceTestNotPassed
                        ? notPassed
                        : passed;
                    device.Timeout = emergencyTestResultOverview.EnduranceTestTimeout.Render();
                    device.ConverterFailure = emergencyTestResultOverview.ConverterFault.Render();
                }
                else if (device.LastTestType == EmergencyTestType.Partial)
                {
                    // Partial tests have no timeout or converter data here, so those columns show
                    // "-".
                    device.EmergencyTestResult = emergencyTestResultOverview.TestResultError
                        ? notPassed
                        : passed;
                    device.Timeout = "-";
                    device.ConverterFailure = "-";
                }
            }
            else
            {
                //set test result only if test is complete, otherwise we don't have actual data
                device.EmergencyTestResult = "-";
                device.AdditionalTestInformationAvailable = false;
                device.ConverterFailure = "-";
                device.Timeout = "-";
                // Without direct battery information there is no valid capacity until a test
                // completes.
                if (!_daliDevice.Capabilities.HasImmediateInformationAboutBatteryCapacity)
                {
                    device.BatteryCapacity = "-";
                }

                return;
            }

            // In this fallback, capacity comes from the test's result data only for
            // battery-related test types; other completed tests show "-".
            if (!_daliDevice.Capabilities.HasImmediateInformationAboutBatteryCapacity)
            {
                if (device.LastTestType.IsBatteryRelated())
                {
                    device.BatteryCapacity =
                        BatteryLevelRenderer.Render(emergencyTestResultOverview.DataOfRespectiveTestResult);
                }
                else
                {
                    device.BatteryCapacity = "-";
                }
            }
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
            // levels[i] belongs to device number offset + i. Example: offset 4 with three levels
            // covers devices 4, 5 and 6. The index still advances past numbers that have no row.
            int deviceIndex = offset;
            foreach (var emergencyLevel in levels)
            {
                var emergencyDevice =
                    Devices.FirstOrDefault(d => d.Number == deviceIndex);

                if (emergencyDevice != null)
                {
                    // A value of 255 is shown as the localized NotAvailable text, and any other
                    // value is rendered as a percentage with 254 passed as the second argument.
                    if (emergencyLevel == 255)
                    {
                        emergencyDevice.EmergencyLevel = LocalizableStrings.Messages["NotAvailable"].ToString();
                    }
                    else
                    {
                        emergencyDevice.EmergencyLevel =
                            ByteUtils.RenderToPercents(emergencyLevel, (byte)254);
                    }
                }

                deviceIndex++;
            }
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }

        public void SetSlaveName(byte channel, int slave, string name)
        {
        }

        /// <summary>
        /// Releases the base first, then drops the SwitchToReadWriteEvent subscription so the
        /// aggregator no longer calls back into this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
        }
    }
}
