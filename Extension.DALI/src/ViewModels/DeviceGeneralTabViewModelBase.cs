/*
 * Mirrors a DALI device's general status into bindable properties for the General tab. The
 * constructor picks a ballast-selection view model by device capability and builds one
 * OutputInformationViewModel per output. It then seeds the counters from data the device outputs
 * already hold, and only after that subscribes to the device's read events, whose handlers
 * overwrite counters and channel status as new readings arrive. OnEnter starts the device's cyclic
 * refresh of general data. Dispose detaches every handler the constructor attached, plus the
 * read/write-mode subscription.
 */
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels.DaliBallastSelection;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System.Linq;
using System.Windows;
using Status = lanleLor.Base.Status;
using CommunicationEvent = Extension.DALI.Communication.CommunicationEvent;

namespace Extension.DALI.ViewModels
{
    public abstract class DeviceGeneralTabViewModelBase : TabItemViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly SubscriptionToken _subscriptionToken;
        private readonly IHelpDisplayer _helpDisplayer;
        /// <summary>
        /// These four nullable flags are written only by ChannelStatusRead, so they stay null, an
        /// unknown state, until the first channel status reading arrives.
        /// </summary>
        private bool? _testButtonOperationLocked;
        private bool? _automaticAddressing;
        private bool? _autoAssignmentToLastGroup;
        private bool? _manualOperationActive;
        private Status _daliGatewayPowerSupplyStatus;
        private bool _isOutOfMemory;
        private string _memoryUsedPercent;

        public Visibility GroupsInformationVisibility { get; }

        public Status DaliGatewayPowerSupplyStatus
        {
            get { return _daliGatewayPowerSupplyStatus; }
            set
            {
                _daliGatewayPowerSupplyStatus = value;
                OnPropertyChanged(nameof(DaliGatewayPowerSupplyStatus));
            }
        }

        public bool IsOutOfMemory
        {
            // The stored flag is masked by the capability, so a device without memory information
            // always reports false, even after HandleDeviceInfoStatus has set it to true.
            get { return DaliDevice.Capabilities.HasInformationAboutMemory && _isOutOfMemory; }
            set
            {
                _isOutOfMemory = value;
                OnPropertyChanged(nameof(IsOutOfMemory));
            }
        }

        public string MemoryUsedPercent
        {
            get { return _memoryUsedPercent; }
            set
            {
                _memoryUsedPercent = value;
                OnPropertyChanged(nameof(MemoryUsedPercent));
            }
        }

        public bool? AutoAssignmentToLastGroup
        {
            get { return _autoAssignmentToLastGroup; }
            set
            {
                // Returning early on an equal value means repeated cyclic readings with the same
                // status raise no PropertyChanged. Null compared with null also counts as equal.
                if (_autoAssignmentToLastGroup == value)
                {
                    return;
                }

                _autoAssignmentToLastGroup = value;
                OnPropertyChanged(nameof(AutoAssignmentToLastGroup));
            }
        }

        public bool? AutomaticAddressing
        {
            get { return _automaticAddressing; }
            set
            {
                if (_automaticAddressing == value)
                {
                    return;
                }

                _automaticAddressing = value;
                OnPropertyChanged(nameof(AutomaticAddressing));
            }
        }

        public bool? TestButtonOperationLocked
        {
            get { return _testButtonOperationLocked; }
            set
            {
                if (_testButtonOperationLocked == value)
                {
                    return;
                }

                _testButtonOperationLocked = value;
                OnPropertyChanged(nameof(TestButtonOperationLocked));
            }
        }

        public bool? ManualOperationActive
        {
            get { return _manualOperationActive; }
            set
            {
                if (_manualOperationActive == value)
                {
                    return;
                }

                _manualOperationActive = value;
                OnPropertyChanged(nameof(ManualOperationActive));
            }
        }

        public IDaliDevice DaliDevice { get; }

        protected DeviceGeneralTabViewModelBase(IDaliDevice daliDevice,
            IEventAggregator eventAggregator, IMessageBoxService messageBoxService,
            LightDeviceSettings lightDeviceSettings, IHelpDisplayer helpDisplayer,
            IBranding branding)
        {
            Caption = LocalizableStrings.GetText("General");

            DaliDevice = daliDevice;

            _eventAggregator = eventAggregator;
            _helpDisplayer = helpDisplayer;

            // "-" is a placeholder until HandleDeviceInfoStatus computes a value, and it stays if
            // the device has no DeviceInfoStatus.
            MemoryUsedPercent = "-";
            // The token is kept so Dispose can remove this exact subscription.
            _subscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnReadOnlyModeSwitched);

            // Devices with the new ballast level selection get NewDaliBallastSelectionViewModel,
            // and all others get the legacy one; both receive the same arguments.
            if (daliDevice.Capabilities.HasNewDaliBallastLevelSelection)
            {
                DaliBallastSelectionViewModel =
                    new NewDaliBallastSelectionViewModel(daliDevice, _eventAggregator, lightDeviceSettings, messageBoxService);
            }
            else
            {
                DaliBallastSelectionViewModel =
                    new LegacyDaliBallastSelectionViewModel(daliDevice, _eventAggregator, lightDeviceSettings, messageBoxService);
            }

            ReportGenerationViewModel = new ReportGenerationViewModel(daliDevice, branding)
            {
                Visibility = daliDevice.Capabilities.CanProvideReports ? Visibility.Visible : Visibility.Collapsed
            };
            // Creates indices 0 to NumberOfDaliOutputs-1. Each array index equals the channel
            // number the read handlers below use to pick an entry, so a two-output device gets
            // entries 0 and 1.
            OutputsInformation =
                Enumerable.Range(0, daliDevice.NumberOfDaliOutputs)
                    .Select(i => new OutputInformationViewModel((byte) i, daliDevice.Capabilities.HasInformationAboutDaliFault))
                    .ToArray();

            // The groups section is hidden for devices reporting zero groups per output.
            GroupsInformationVisibility = daliDevice.NumberOfGroupsPerOutput == 0
                ? Visibility.Collapsed
                : Visibility.Visible;

            // This must run after OutputsInformation exists, because it indexes into it. It also
            // runs before the event handlers are attached, so stored data is shown first and later
            // readings replace it.
            InitializeAfterConnection();

            daliDevice.UsedAddressesRead += UsedAddressesRead;
            daliDevice.LampFailuresRead += LampFailuresRead;
            daliDevice.SlaveCompareRead += SlaveCompareRead;
            daliDevice.SlaveFailuresRead += SlaveFailuresRead;
            daliDevice.ChannelStatusRead += ChannelStatusRead;
            daliDevice.SlaveConflictsRead += SlaveConflictsRead;
        }

        public OutputInformationViewModel[] OutputsInformation { get; }

        public DaliBallastSelectionViewModelBase DaliBallastSelectionViewModel { get; }

        public ReportGenerationViewModel ReportGenerationViewModel { get; }

        private void InitializeAfterConnection()
        {
            // Uses ElementAt(i), so Outputs must hold at least NumberOfDaliOutputs elements. An
            // output whose list has not been read yet (null) keeps its default count.
            for (byte i = 0; i < DaliDevice.NumberOfDaliOutputs; i++)
            {
                var daliOutput = DaliDevice.Outputs.ElementAt(i);

                if (daliOutput.UsedAddresses != null)
                {
                    OutputsInformation[i].NumberOfDaliDevices = daliOutput.UsedAddresses.UsedDevicesIds.Count;
                }

                if (daliOutput.LampFailures != null)
                {
                    OutputsInformation[i].NumberOfLampFaults = daliOutput.LampFailures.UsedDevicesIds.Count;
                }

                if (daliOutput.SlaveFailures != null)
                {
                    OutputsInformation[i].NumberOfBallastFaults = daliOutput.SlaveFailures.UsedDevicesIds.Count;
                }
            }

            HandleDeviceInfoStatus(DaliDevice.DeviceInfoStatus);
        }

        public override void OnEnter()
        {
            DaliDevice.ScheduleCyclicRefreshOfGeneralData();
            DaliDevice.DisplayHelp(HelpPage.General, _helpDisplayer);
        }

        /// <summary>
        /// Each handler must be removed. Otherwise the device's events keep referencing this view
        /// model and keep writing into it after the tab is gone.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
            DaliDevice.UsedAddressesRead -= UsedAddressesRead;
            DaliDevice.LampFailuresRead -= LampFailuresRead;
            DaliDevice.SlaveCompareRead -= SlaveCompareRead;
            DaliDevice.SlaveFailuresRead -= SlaveFailuresRead;
            DaliDevice.ChannelStatusRead -= ChannelStatusRead;
            DaliDevice.SlaveConflictsRead -= SlaveConflictsRead;
        }

        private void OnReadOnlyModeSwitched(bool isReadOnly)
        {
            // Switching to read-only mode disables the whole tab, and switching back re-enables
            // it.
            IsEnabled = !isReadOnly;
        }

        private void UsedAddressesRead(object sender, CommunicationEvent communicationEvent)
        {
            // Readings for a channel with no entry are ignored; for example, channel 2 on a
            // two-output device changes nothing.
            if (OutputsInformation.Length <= communicationEvent.Channel)
            {
                return;
            }

            OutputsInformation[communicationEvent.Channel].NumberOfDaliDevices = communicationEvent.UsedDevicesIds.Count;
        }

        private void LampFailuresRead(object sender, CommunicationEvent e)
        {
            // The number of device ids in the reading becomes the lamp fault count for that
            // output; the handlers below follow the same pattern for other counters.
            OutputsInformation[e.Channel].NumberOfLampFaults = e.UsedDevicesIds.Count;
        }


        private void SlaveCompareRead(object sender, CommunicationEvent e)
        {
            OutputsInformation[e.Channel].NumberOfMonitoredDaliDevices = e.UsedDevicesIds.Count;
        }

        private void SlaveFailuresRead(object sender, CommunicationEvent e)
        {
            OutputsInformation[e.Channel].NumberOfBallastFaults = e.UsedDevicesIds.Count;
        }

        /// <summary>
        /// The first four properties are single values for the whole tab, so whichever channel
        /// reports last sets them. Only DaliFault is stored per output.
        /// </summary>
        private void ChannelStatusRead(object sender, ChannelStatus channelStatus)
        {
            AutomaticAddressing = channelStatus.AutoAddressingEnabled;
            TestButtonOperationLocked = channelStatus.TestButtonManualOperationLocked;
            ManualOperationActive = channelStatus.TestModeManualOperationActive;
            // A failed auxiliary voltage shows the gateway power supply as Error; otherwise it
            // shows Ok.
            DaliGatewayPowerSupplyStatus = channelStatus.AuxVoltageFail ? Status.Error : Status.Ok;
            OutputsInformation[channelStatus.ChannelNumber].DaliFault = channelStatus.DaliVoltageFail;
        }

        private void SlaveConflictsRead(object sender, CommunicationEvent e)
        {
            var daliOutput = DaliDevice.Outputs.ElementAt(e.Channel);

            // The output model is given this event's ids before it is queried for conflicts below.
            daliOutput.UpdateGroupConflictsInformation(e.UsedDevicesIds);

            var devicesWithConflicts = daliOutput.GetDevicesWithConflicts().Distinct();
            // The output is flagged when the output has a group conflict or when at least one
            // device is listed with a conflict.
            OutputsInformation[e.Channel].Conflict = daliOutput.GroupConflict || devicesWithConflicts.Any();
        }

        /// <summary>
        /// Turns the device's RAM figures into the percentage text and the out-of-memory flag.
        /// </summary>
        private void HandleDeviceInfoStatus(DeviceInfoStatus deviceInfoStatus)
        {
            if (deviceInfoStatus == null)
            {
                return;
            }

            // For example, RequestedRam 300 and AvailableRam 1200 give 25.0%, and 1300 of 1200
            // gives 108.3%. F1 keeps one decimal.
            if (deviceInfoStatus.AvailableRam != 0)
            {
                double usedPercentInMemory = 100d * deviceInfoStatus.RequestedRam / deviceInfoStatus.AvailableRam;
                MemoryUsedPercent = $"{usedPercentInMemory:F1}%";
            }
            else
            {
                // With no available RAM, the text "NaN" is shown instead of dividing by zero.
                MemoryUsedPercent = "NaN";
            }

            // This only ever sets the flag to true; nothing in this method clears it. Zero
            // available RAM with any requested RAM also counts as out of memory.
            if (deviceInfoStatus.RequestedRam > deviceInfoStatus.AvailableRam)
            {
                IsOutOfMemory = true;
            }
        }
    }
}
