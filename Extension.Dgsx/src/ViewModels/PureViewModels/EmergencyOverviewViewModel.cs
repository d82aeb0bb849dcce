/*
 * Keeps one row view model per emergency device number on a DALI channel and fills each row from
 * device callbacks. ManageItems brings Devices in line with the list of used ids, adds and removes
 * rows through the dispatcher service, and sets the two visibility flags. The Set and On methods
 * look up a row by Number and copy status, test results and levels into it. They do nothing when
 * no row matches. IsEnabled is driven by the read/write switch event, which is subscribed in the
 * constructor and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Extension.DALI.Model;
using Extension.Dgsx.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Extension.DALI.ViewModels;
using Extension.DALI.ExtensionMethods;

using Status = lanleLor.Base.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class EmergencyOverviewViewModel : DaliChannelViewModelBase
    {
        /// <summary>
        /// Raw value that counts as a full battery when the test data is converted to a percentage.
        /// </summary>
        private const double MaxBatteryLevel = 254.0;
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _subscriptionToken;
        private readonly IDgsxDevice _daliDevice;
        private readonly IDispatcherService _dispatcherService;

        public ObservableCollection<EmergencyDeviceRowViewModel> Devices { get; } = new ObservableCollection<EmergencyDeviceRowViewModel>();

        /// <summary>
        /// Starts hidden, so the device list stays out of view until ManageItems first runs.
        /// </summary>
        private Visibility _emergencyDevicesVisibility = Visibility.Hidden;
        public Visibility EmergencyDevicesVisibility
        {
            get { return _emergencyDevicesVisibility; }
            private set
            {
                _emergencyDevicesVisibility = value;
                OnPropertyChanged(() => EmergencyDevicesVisibility);
            }
        }

        /// <summary>
        /// Has no initializer, so it holds default(Visibility), which is Visible; the "no devices"
        /// hint therefore shows until the first ManageItems call.
        /// </summary>
        private Visibility _noEmergencyDevicesInformationVisibility;
        public Visibility NoEmergencyDevicesInformationVisibility
        {
            get { return _noEmergencyDevicesInformationVisibility; }
            private set
            {
                _noEmergencyDevicesInformationVisibility = value;
                OnPropertyChanged(() => NoEmergencyDevicesInformationVisibility);
            }
        }

        public EmergencyOverviewViewModel(byte channel, IDgsxDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            Channel = channel;
            _dispatcherService = dispatcherService;
            _daliDevice = daliDevice;
            _eventAggregator = eventAggregator;
            // A true payload disables this view model. The token is kept so Dispose can
            // unsubscribe.
            _subscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => { IsEnabled = !b; });
        }

        public void ManageItems(byte channel, IList<int> usedDeviceIds)
        {
            // Ids in usedDeviceIds that have no row yet; Except also drops duplicate ids, so each
            // number gets at most one row. ToArray fixes the set before rows are added.
            var newDevices = usedDeviceIds.Except(Devices.Select(edrvm => edrvm.Number)).ToArray();
            // Each new row takes the current IsEnabled, so it matches the read/write state at the
            // time it is created.
            _dispatcherService.Invoke(() => Devices.AddRange(newDevices.Select(i => new EmergencyDeviceRowViewModel(Channel, i, _daliDevice, _eventAggregator, _dispatcherService, IsEnabled))), DispatcherPriority.Normal);

            // Rows whose Number is no longer in usedDeviceIds. The ToArray snapshot lets the loop
            // remove them without enumerating the collection it is changing.
            var removedDevices = Devices.Except(Devices.Where(d => usedDeviceIds.Contains(d.Number))).ToArray();
            foreach (var removedDevice in removedDevices)
            {
                _dispatcherService.Invoke(() => Devices.Remove(removedDevice), DispatcherPriority.Normal);
            }

            // A cyclic refresh is scheduled only while the view is active and the set of rows
            // actually changed.
            if (IsActive)
            {
                if (newDevices.Any() || removedDevices.Any())
                {
                    _daliDevice.ScheduleCyclicRefreshOfEmergencyDevices(Channel);
                }
            }

            // The two flags are always set to opposite values, so exactly one of the list and the
            // hint is shown.
            EmergencyDevicesVisibility = Devices.Count > 0 ? Visibility.Visible : Visibility.Hidden;
            NoEmergencyDevicesInformationVisibility = Devices.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetEmergencyCapabilities(byte channel, int id, bool autoTest)
        {
            var device = Devices.FirstOrDefault(d => d.Number == id);
            if (device != null)
            {
                device.AutoTestPossible = autoTest;
            }
        }

        /// <summary>
        /// The stored LastTestStatus and LastTestType are what SetEmergencyTestResult later reads
        /// to decide how to interpret a result.
        /// </summary>
        public void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview)
        {
            var device = Devices.FirstOrDefault(d => d.Number == id);
            if (device == null) return;
            device.LastTestStatus = emergencyTestStatusOverview.EmergencyTestStatus;
            device.LastTestType = emergencyTestStatusOverview.EmergencyTestType;
            device.LastTest = emergencyTestStatusOverview.EmergencyTestType.Render();
            device.LastTestStatusRendered = emergencyTestStatusOverview.EmergencyTestStatus.Render();
            // An inactive mode is shown as Unknown, not Red.
            device.RestModeStatus = emergencyTestStatusOverview.RestModeActive ? Status.Green : Status.Unknown;
            device.InhibitModeStatus = emergencyTestStatusOverview.InhibitModeActive ? Status.Green : Status.Unknown;
        }

        public void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview)
        {
            var device = Devices.FirstOrDefault(d => d.Number == id);
            if (device == null) return;

            string passed = LocalizableStrings.Messages["Passed"].ToString();
            string notPassed = LocalizableStrings.Messages["NotPassed"].ToString();

            // A result is interpreted only when the last known test finished successfully. In any
            // other status the result fields are reset to "-" and Unknown, and the method returns
            // before the battery step.
            if (device.LastTestStatus == EmergencyTestStatus.DoneAndSuccessful)
            {
                device.AdditionalTestInformationAvailable = true;

                // For a successful test of a type not matched by these branches, the result,
                // timeout and converter fields keep their earlier values, and only the battery
                // step below runs.
                if (device.LastTestType == EmergencyTestType.FunctionTest)
                {
                    device.EmergencyTestResult = emergencyTestResultOverview.FunctionTestNotPassed ? notPassed : passed;
                    device.TestTimeout = emergencyTestResultOverview.FuncitonalTestTimeout ? Status.Red : Status.Green;
                    device.ConverterFailure = emergencyTestResultOverview.ConverterFault ? Status.Red : Status.Green;
                    device.ConverterFailureInformationAvailable = true;
                }
                else if (device.LastTestType == EmergencyTestType.DurationTest || device.LastTestType == EmergencyTestType.Physically22Hrs)
                {
                    device.EmergencyTestResult = emergencyTestResultOverview.EnduranceTestNotPassed ? notPassed : passed;
                    device.TestTimeout = emergencyTestResultOverview.EnduranceTestTimeout ? Status.Red : Status.Green;
                    device.ConverterFailure = emergencyTestResultOverview.ConverterFault ? Status.Red : Status.Green;
                    device.ConverterFailureInformationAvailable = true;
                }
                else if (device.LastTestType == EmergencyTestType.CurrentDischargeCheck)
                {
                    // This test type reports neither a timeout nor a converter fault, so those
                    // indicators are set to Unknown and the converter details are hidden.
                    device.EmergencyTestResult = emergencyTestResultOverview.TestResultError ? notPassed : passed;
                    device.TestTimeout = Status.Unknown;
                    device.ConverterFailure = Status.Unknown;
                    device.ConverterFailureInformationAvailable = false;
                }
            }
            else
            {
                device.EmergencyTestResult = "-";
                device.BatteryCapacity = "-";
                device.AdditionalTestInformationAvailable = false;
                device.ConverterFailureInformationAvailable = false;
                device.ConverterFailure = Status.Unknown;
                device.TestTimeout = Status.Unknown;
                return;
            }

            if (device.LastTestType.IsBatteryRelated())
            {
                // The raw data is scaled against 254.0 and truncated. For example, 254 gives 100%,
                // 127 gives 50%, and 200 gives (int)78.74, which is 78%.
                var batteryCapacity = (int)(100 * emergencyTestResultOverview.DataOfRespectiveTestResult / MaxBatteryLevel);
                device.BatteryCapacity = $"{batteryCapacity}%";
            }
            else
            {
                device.BatteryCapacity = "-";
            }
        }

        /// <summary>
        /// Unlike OnEmergencyLevels, this updates a single device by its number.
        /// </summary>
        public void SetEmergencyLevel(byte channel, int id, int value)
        {
            var device = Devices.FirstOrDefault(item => item.Number == id);
            if (device == null) return;

            // The invariant culture keeps the number format the same whatever the UI culture is.
            device.EmergencyLevel = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// levels[i] belongs to device number offset + i. For example, offset 8 with three levels
        /// updates numbers 8, 9 and 10. A number without a row is skipped, but the index still
        /// advances so later levels stay aligned.
        /// </summary>
        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
            int deviceIndex = offset;
            foreach (var level in levels)
            {
                var device = Devices.FirstOrDefault(d => d.Number == deviceIndex);
                deviceIndex++;
                if (device != null)
                {
                    device.EmergencyLevel = level.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }
        public void SetSlaveName(byte channel, int slave, string name)
        {
        }

        /// <summary>
        /// Unsubscribing with the stored token stops the event from reaching this view model once
        /// it is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
        }
    }
}
