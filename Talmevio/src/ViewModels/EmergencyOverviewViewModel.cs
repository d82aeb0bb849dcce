/*
 * Keeps a per-channel table of emergency-light rows in step with the device ids reported for the
 * channel, and fills each row from the status, result and level callbacks. ManageItems adds and
 * removes rows. The Set and On callbacks then look up a row by its Number and ignore ids that have
 * no row. SetEmergencyTestStatus must reach a row before SetEmergencyTestResult, because the
 * result text is chosen from the test status and type stored on that row. IsEnabled follows the
 * inverse of each SwitchToReadWriteEvent payload until Dispose ends the subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.GUI.Controls;
using Status = lanleLor.Base.Status;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ExtensionMethods;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels
{
    public class EmergencyOverviewViewModel : DaliChannelViewModelBase, IEmergencyViewModel, IEmergencyReceiver, IItemNamesRecevier
    {
        /// <summary>
        /// Full-scale raw battery value: a raw 254 maps to 100% in SetEmergencyTestResult.
        /// </summary>
        private const double MaxBatteryLevel = 254;

        private readonly IEventAggregator _eventAggregator;

        private readonly SubscriptionToken _subscriptionToken;

        private readonly ICommunicationController _communicationController;

        private readonly INewDaliGenerationCommunicationFilter _communicationFilter;

        private readonly LightDeviceDescription _lightDeviceDescription;

        /// <summary>
        /// Starts hidden, and the no-devices message starts at the enum default Visible, so only
        /// the message shows until ManageItems reports devices.
        /// </summary>
        private Visibility _emergencyDevicesVisibility = Visibility.Hidden;

        private Visibility _noEmergencyDevicesInformationVisibility;

        public Visibility EmergencyDevicesVisibility
        {
            get
            {
                return _emergencyDevicesVisibility;
            }

            private set
            {
                _emergencyDevicesVisibility = value;
                OnPropertyChanged(() => EmergencyDevicesVisibility);
            }
        }

        public Visibility NoEmergencyDevicesInformationVisibility
        {
            get
            {
                return _noEmergencyDevicesInformationVisibility;
            }

            private set
            {
                _noEmergencyDevicesInformationVisibility = value;
                OnPropertyChanged(() => NoEmergencyDevicesInformationVisibility);
            }
        }

        public ObservableCollection<EmergencyDeviceRowViewModel> Devices { get; } =
            new ObservableCollection<EmergencyDeviceRowViewModel>();

        private readonly ICommandSender _commandSender;

        public EmergencyOverviewViewModel(byte channel, ICommandSender commandSender,
            IEventAggregator eventAggregator, ICommunicationController communicationController,
            INewDaliGenerationCommunicationFilter communicationFilter,
            LightDeviceDescription lightDeviceDescription)
        {
            Channel = channel;
            _commandSender = commandSender;
            _eventAggregator = eventAggregator;
            _communicationController = communicationController;
            _communicationFilter = communicationFilter;
            _lightDeviceDescription = lightDeviceDescription;
            // The token is kept so Dispose can unsubscribe; a true payload disables the view and
            // false enables it.
            _subscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>()
                .Subscribe(b =>
                {
                    IsEnabled = !b;
                });
        }

        public void ManageItems(byte channel, System.Collections.Generic.IList<int> usedDeviceIds)
        {
            // Except yields distinct ids, so an id that appears twice in usedDeviceIds still gives
            // only one row; new rows take the IsEnabled value current at creation.
            var itemsToAdd = usedDeviceIds.Except(Devices.Select(edrvm => edrvm.Number)).ToArray();
            Devices.AddRange(
                itemsToAdd.Select(
                    i =>
                        new EmergencyDeviceRowViewModel(Channel, i, _commandSender, _eventAggregator,
                            _communicationController, _lightDeviceDescription, IsEnabled)));
            // Runs after the adds, so new rows, whose ids all come from usedDeviceIds, are never
            // removed; for example, rows 1,2,3 with ids {2,3,4} gain row 4 and lose row 1.
            var itemsToDelete =
                Devices.Where(d => !usedDeviceIds.Contains(d.Number)).ToArray();
            foreach (var item in itemsToDelete)
            {
                Devices.Remove(item);
            }
            // The filter is re-enabled only when this view is active and the row set actually
            // changed.
            if (IsActive)
            {
                if (itemsToAdd.Any() || itemsToDelete.Any())
                {
                    _communicationFilter.EnableEmergencyPageProperties(Channel);
                }
            }
            // Exactly one of the device table and the no-devices message is visible.
            EmergencyDevicesVisibility = Devices.Count > 0 ? Visibility.Visible : Visibility.Hidden;
            NoEmergencyDevicesInformationVisibility = (Devices.Count == 0 )? Visibility.Visible: Visibility.Hidden;

        }

        public void SetEmergencyCapabilities(byte channel, int id, bool autoTest)
        {
            EmergencyDeviceRowViewModel vm = Devices.FirstOrDefault((EmergencyDeviceRowViewModel d) => d.Number == id);
            if (vm != null)
            {
                vm.AutoTestPossible = autoTest;
            }
        }

        public void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview)
        {
            EmergencyDeviceRowViewModel vm = Devices.FirstOrDefault((EmergencyDeviceRowViewModel d) => d.Number == id);

            if (vm == null) return;

            // Kept raw on the row because SetEmergencyTestResult branches on them.
            vm.LastTestStatus = emergencyTestStatusOverview.EmergencyTestStatus;
            vm.LastTestType = (EmergencyTestTypes)emergencyTestStatusOverview.EmergencyTestType;

            vm.LastTest = emergencyTestStatusOverview.EmergencyTestType.Render();
            vm.LastTestStatusRendered = emergencyTestStatusOverview.EmergencyTestStatus.Render();
            vm.RestModeStatus = (emergencyTestStatusOverview.RestModeActive) ? Status.Yellow : Status.Default;
            vm.InhibitModeStatus = (emergencyTestStatusOverview.InhibitModeActive) ? Status.Yellow : Status.Default;
        }

        public void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview)
        {
            EmergencyDeviceRowViewModel vm = Devices.FirstOrDefault((EmergencyDeviceRowViewModel d) => d.Number == id);

            if (vm == null) return;

            vm.ConverterFailure = emergencyTestResultOverview.ConverterFault ? Status.Red : Status.Default;
            vm.LampFailure = emergencyTestResultOverview.LampFault ? Status.Red : Status.Default;

            string passed = LocalizableStrings.Messages["Passed"].ToString();
            string notPassed = LocalizableStrings.Messages["NotPassed"].ToString();

            // Only a test that stopped successfully yields Passed or NotPassed. Test types other
            // than the three below leave the earlier result and timeout as they were, and any
            // other status shows "-" while TestTimeout keeps its earlier value.
            if (vm.LastTestStatus == EmergencyTestStatus.TestStoppedSuccessfully)
            {
                if (vm.LastTestType == EmergencyTestTypes.Functional)
                {
                    vm.EmergencyTestResult = emergencyTestResultOverview.FunctionTestNotPassed ? notPassed : passed;
                    vm.TestTimeout = emergencyTestResultOverview.FuncitonalTestTimeout ? Status.Red : Status.Default;
                }
                else if (vm.LastTestType == EmergencyTestTypes.Duration || vm.LastTestType == EmergencyTestTypes.Partial)
                {
                    vm.EmergencyTestResult = emergencyTestResultOverview.EnduranceTestNotPassed ? notPassed : passed;
                    vm.TestTimeout = emergencyTestResultOverview.EnduranceTestTimeout ? Status.Red : Status.Default;
                }
                else if (vm.LastTestType == EmergencyTestTypes.ForcedFailure)
                {
                    vm.EmergencyTestResult = emergencyTestResultOverview.TestResultError ? notPassed : passed;
                    vm.TestTimeout = Status.Default;
                }
            }
            else
            {
                vm.EmergencyTestResult = "-";
            }

            // Battery capacity is shown for forced-failure, duration and partial tests whatever
            // the test status; functional and other types show "-".
            if (vm.LastTestType == EmergencyTestTypes.ForcedFailure || vm.LastTestType == EmergencyTestTypes.Duration ||
                vm.LastTestType == EmergencyTestTypes.Partial)
            {
                // Scaled against 254 and truncated toward zero: a raw 200 gives 20000 / 254 =
                // 78.7, shown as 78%.
                int roundedBattery = (int)(100 * emergencyTestResultOverview.DataOfRespectiveTestResult / MaxBatteryLevel);
                vm.BatteryCapacity = $"{roundedBattery}%";
            }
            else
            {
                vm.BatteryCapacity = "-";
            }
        }

        public void SetEmergencyLevel(byte channel, int id, int value)
        {
            EmergencyDeviceRowViewModel vm =
                Devices.FirstOrDefault(
                    (EmergencyDeviceRowViewModel item) => item.Number == id);
            if (vm != null)
            {
                vm.EmergencyLevel = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
        }

        public void OnConvertersEnabled(Response converterEnabledResponse)
        {
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
            // levels[k] belongs to device number offset + k, so offset 16 with three levels
            // updates devices 16, 17 and 18 and skips numbers with no row; counting in an int
            // stops the number from wrapping past 255.
            int deviceIndex = offset;
            foreach (byte level in levels)
            {
                var device = Devices.FirstOrDefault((EmergencyDeviceRowViewModel d) => d.Number == deviceIndex);
                if (device != null)
                {
                    device.EmergencyLevel = level.ToString(CultureInfo.InvariantCulture);
                }
                deviceIndex++;
            }
        }

        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }

        public void SetGroupName(byte channel, int group, string name)
        {
        }

        public void SetSlaveName(byte channel, int slave, string name)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            // Drops the read-write subscription taken in the constructor, so the aggregator stops
            // calling into this disposed instance.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
        }
    }
}
