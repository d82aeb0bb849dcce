/*
 * Backs one row of an emergency-light device table on a DALI channel: bindable status, battery and
 * failure texts start as "-", and commands start a chosen test, stop a running one or set the
 * emergency level, each calling straight into the IDaliDevice. The constructor picks the test
 * types offered from the device capabilities and selects the first. After that, the LastTestStatus
 * setter switches the start and stop buttons and their command flags through the dispatcher
 * service. A SwitchToReadWriteEvent subscription flips IsEnabled, which gates both "...IsPossible"
 * getters, and Dispose removes it. EmergencyTestTypeViewModel pairs each test type with a
 * localized label for the selector.
 */
using Extension.DALI.Model;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Status = lanleLor.Base.Status;

namespace Extension.DALI.ViewModels
{
    /// <summary>
    /// One entry of the test-type selector: the enum value plus the text shown for it.
    /// </summary>
    public class EmergencyTestTypeViewModel
    {
        public EmergencyTestType EmergencyTestType { get; }
        public string Label { get; }

        public EmergencyTestTypeViewModel(EmergencyTestType emergencyTestType)
        {
            EmergencyTestType = emergencyTestType;
            try
            {
                // Only the four runnable test types get a label here; any other value, such as
                // StopTest, leaves Label null.
                switch (EmergencyTestType)
                {
                    case EmergencyTestType.FunctionTest:
                        Label = LocalizableStrings.Messages["FunctionTest"].ToString();
                        break;
                    case EmergencyTestType.BatteryDurationTest:
                        Label = LocalizableStrings.Messages["BatteryTest"].ToString();
                        break;
                    case EmergencyTestType.DurationTest:
                        Label = LocalizableStrings.Messages["DurationTest"].ToString();
                        break;
                    case EmergencyTestType.PartialDurationTest:
                        Label = LocalizableStrings.Messages["PartialDurationTest"].ToString();
                        break;
                }
            }
            catch
            {
                // A lookup that throws falls back to the enum name, e.g. "DurationTest", so the
                // selector never shows an empty entry for a known type.
                Label = EmergencyTestType.ToString();
            }
        }
    }

    public class EmergencyDeviceRowViewModel : ViewModelBase
    {
        // FIELDS
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Kept so Dispose can unsubscribe from the same SwitchToReadWriteEvent it joined in the
        /// constructor.
        /// </summary>
        private readonly SubscriptionToken _subscriptionToken;
        private IEnumerable<EmergencyTestTypeViewModel> _emergencyTestTypes;
        private EmergencyTestTypeViewModel _selectedEmergencyTestType;
        /// <summary>
        /// Not initialised, so it holds the default Visibility value, Visible; together with
        /// _stopTestVisibility starting Collapsed, a new row shows the start button and hides the
        /// stop button.
        /// </summary>
        private Visibility _startTestVisibility;
        private string _emergencyLevel;
        private EmergencyTestType _emergencyTestType;
        private string _errorMessage;
        private EmergencyTestStatus _lastTestStatus;
        private bool _emergencyAutoTestPossible;
        private bool _additionalTestInformationAvailable;
        private Status _restModeStatus;
        private Status _inhibitModeStatus;
        private bool _stoppingTestIsPossible;
        private bool _startingTestsIsPossible;
        private bool _showEmergencyDeviceTestResults;

        // PROPERTIES
        public string LampFailure
        {
            get { return _lampFailure; }
            internal set
            {
                _lampFailure = value;
                OnPropertyChanged(nameof(LampFailure));
            }
        }

        public string ConverterFailure
        {
            get { return _converterFailure; }
            internal set
            {
                _converterFailure = value;
                OnPropertyChanged(nameof(ConverterFailure));
            }
        }

        public string Timeout
        {
            get { return _timeout; }
            internal set
            {
                _timeout = value;
                OnPropertyChanged(nameof(Timeout));
            }
        }

        public Visibility StartTestVisibility
        {
            get { return _startTestVisibility; }
            private set
            {
                _startTestVisibility = value;
                OnPropertyChanged(nameof(StartTestVisibility));
            }
        }

        public Visibility StopTestVisibility
        {
            get { return _stopTestVisibility; }
            private set
            {
                _stopTestVisibility = value;
                OnPropertyChanged(nameof(StopTestVisibility));
            }
        }
        /// <summary>
        /// Number is the zero-based device index sent to the device (cast to byte); DisplayedNumber
        /// is the one-based value shown to the user, e.g. Number 0 is shown as 1.
        /// </summary>
        public byte Channel { get; }

        public int Number { get; }

        public int DisplayedNumber { get; }

        public IEnumerable<EmergencyTestTypeViewModel> EmergencyTestTypes
        {
            get { return _emergencyTestTypes; }
            private set
            {
                _emergencyTestTypes = value;
                OnPropertyChanged(nameof(EmergencyTestTypes));
                // Replacing the list also selects its first entry, or null for an empty list, so
                // TriggerTestCommand always works on an entry of the current list.
                SelectedEmergencyTestType = value.FirstOrDefault();
            }
        }

        public EmergencyTestTypeViewModel SelectedEmergencyTestType
        {
            get { return _selectedEmergencyTestType; }
            set
            {
                _selectedEmergencyTestType = value;
                OnPropertyChanged(nameof(SelectedEmergencyTestType));
            }
        }

        /// <summary>
        /// Converted by ByteUtils.FromPercents only when SetEmergencyLevel runs, so it can change
        /// freely before that without talking to the device.
        /// </summary>
        public byte DesiredEmergencyLevelInPercents { get; set; }

        private Visibility _stopTestVisibility = Visibility.Collapsed;

        /// <summary>
        /// The "-" placeholders below are what the row shows until the device has reported a value.
        /// </summary>
        private string _lastTest = "-";

        private string _lastTestStatusRendered = "-";

        private string _batteryCapacity = "-";

        private string _emergencyTestResult = "-";
        private string _autoTestPossibleRendered = "-";
        private bool _isEmergencyDeviceActive = true;
        private string _lampFailure = "-";
        private string _converterFailure = "-";
        private string _timeout = "-";

        public bool IsEmergencyDeviceActive
        {
            get
            {
                return _isEmergencyDeviceActive;
            }
            set
            {
                _isEmergencyDeviceActive = value;
                // Only the change to false writes ErrorMessage, formatting DisplayedNumber into
                // the localized text; setting true again leaves the earlier message in place.
                if (_isEmergencyDeviceActive == false)
                {
                    ErrorMessage = string.Format(LocalizableStrings.Messages["EmergencyDeviceDoesNotRespond"].ToString(), DisplayedNumber);
                }
                OnPropertyChanged(nameof(IsEmergencyDeviceActive));
            }
        }

        public bool ShowEmergencyDeviceTestResult
        {
            get { return _showEmergencyDeviceTestResults; }
            set
            {
                _showEmergencyDeviceTestResults = value;
                OnPropertyChanged(nameof(ShowEmergencyDeviceTestResult));
            }
        }

        public bool AdditionalTestInformationAvailable
        {
            get { return _additionalTestInformationAvailable; }
            internal set
            {
                _additionalTestInformationAvailable = value;
                OnPropertyChanged(nameof(AdditionalTestInformationAvailable));
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public string EmergencyLevel
        {
            get { return _emergencyLevel; }
            set
            {
                _emergencyLevel = value;
                OnPropertyChanged(nameof(EmergencyLevel));
            }
        }

        public bool AutoTestPossible
        {
            get { return _emergencyAutoTestPossible; }
            set
            {
                _emergencyAutoTestPossible = value;
                // Keeps the localized "Yes"/"No" text in step with the flag, so the view binds to
                // AutoTestPossibleRendered and never formats the bool itself.
                AutoTestPossibleRendered = LocalizableStrings.Messages[value ? "Yes" : "No"].ToString();
                OnPropertyChanged(nameof(AutoTestPossible));
            }
        }

        public string AutoTestPossibleRendered
        {
            get { return _autoTestPossibleRendered; }
            private set
            {
                _autoTestPossibleRendered = value;
                OnPropertyChanged(nameof(AutoTestPossibleRendered));
            }
        }

        public string BatteryCapacity
        {
            get { return _batteryCapacity; }
            set
            {
                _batteryCapacity = value;
                OnPropertyChanged(nameof(BatteryCapacity));
            }
        }

        public string EmergencyTestResult
        {
            get { return _emergencyTestResult; }
            set
            {
                _emergencyTestResult = value;
                OnPropertyChanged(nameof(EmergencyTestResult));
            }
        }

        public EmergencyTestType LastTestType
        {
            get
            {
                return _emergencyTestType;
            }
            set
            {
                _emergencyTestType = value;
                OnPropertyChanged(nameof(LastTestType));
            }
        }

        public string LastTest
        {
            get { return _lastTest; }
            set
            {
                _lastTest = value;
                OnPropertyChanged(nameof(LastTest));
            }
        }

        public EmergencyTestStatus LastTestStatus
        {
            get { return _lastTestStatus; }
            set
            {
                _lastTestStatus = value;
                // Both "not yet executed" statuses mean no test is running: start is shown and
                // enabled and stop is hidden and disabled. Any other status counts as running, so
                // stop is shown and enabled while the trigger flag keeps whatever value it had,
                // e.g. false after Trigger.
                if (value == EmergencyTestStatus.FunctionTestNotYetExecuted || value == EmergencyTestStatus.BatteryDurationTestNotYetExecuted)
                {
                    StartTestVisibility = Visibility.Visible;
                    StopTestVisibility = Visibility.Collapsed;
                    _dispatcherService.Invoke(() =>
                    {
                        ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = false;
                        ((DelegateBasedCommand)TriggerTestCommand).CanExecuteFlag = true;
                    }, DispatcherPriority.Normal);
                }
                else
                {
                    StartTestVisibility = Visibility.Collapsed;
                    StopTestVisibility = Visibility.Visible;
                    _dispatcherService.Invoke(() => { ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = true; }, DispatcherPriority.Normal);
                }
                OnPropertyChanged(nameof(LastTestStatus));
            }
        }

        public Status RestModeStatus
        {
            get { return _restModeStatus; }
            set
            {
                _restModeStatus = value;
                OnPropertyChanged(nameof(RestModeStatus));
            }
        }

        public Status InhibitModeStatus
        {
            get { return _inhibitModeStatus; }
            set
            {
                _inhibitModeStatus = value;
                OnPropertyChanged(nameof(InhibitModeStatus));
            }
        }

        public Visibility RestModeVisibility { get; }

        public Visibility InhibitModeVisibility { get; }

        public string LastTestStatusRendered
        {
            get { return _lastTestStatusRendered; }
            set
            {
                _lastTestStatusRendered = value;
                OnPropertyChanged(nameof(LastTestStatusRendered));
            }
        }

        public bool StoppingTestsIsPossible
        {
            // The stored flag is ANDed with IsEnabled, so this reads false whenever the row is
            // disabled, whatever was last stored.
            get { return _stoppingTestIsPossible && IsEnabled; }
            private set
            {
                _stoppingTestIsPossible = value;
                // Pushes the combined value, not the raw flag, into the command, so a disabled row
                // cannot run the command even after the flag was set to true.
                _dispatcherService.Invoke(() => { ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = StoppingTestsIsPossible; }, DispatcherPriority.Normal);
                OnPropertyChanged(nameof(StoppingTestsIsPossible));
            }
        }

        public bool StartingTestsIsPossible
        {
            get { return _startingTestsIsPossible && IsEnabled; }
            private set
            {
                _startingTestsIsPossible = value;
                _dispatcherService.Invoke(() => { ((DelegateBasedCommand<EmergencyTestType>)TriggerTestCommand).CanExecuteFlag = StartingTestsIsPossible; }, DispatcherPriority.Normal);
                OnPropertyChanged(nameof(StartingTestsIsPossible));
            }
        }

        public Visibility EmergencyLevelControlVisibility { get; }

        public ICommand StopTestCommand { get; }

        public ICommand TriggerTestCommand { get; }

        public ICommand SetEmergencyLevel { get; }

        // CTORS
        public EmergencyDeviceRowViewModel(byte channel, int number, Interfaces.IDaliDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService, bool isEnabled)
        {
            _dispatcherService = dispatcherService;
            _eventAggregator = eventAggregator;
            // IsEnabled is set first because UpdateButtons further down and the "...IsPossible"
            // getters read it.
            IsEnabled = isEnabled;

            Channel = channel;
            Number = number;
            DisplayedNumber = number + 1;

            //initial values:
            EmergencyLevel = "-";
            BatteryCapacity = "-";
            LastTest = "-";

            StopTestCommand = new DelegateBasedCommand(() =>
            {
                // Stop sends the StopTest type through the same Trigger path as a normal test, so
                // its result and both command flags are reset the same way.
                Trigger(channel, (byte)number, EmergencyTestType.StopTest, daliDevice);
            });

            TriggerTestCommand = new DelegateBasedCommand(() =>
            {
                // Reads the selection when the command runs, not when it is built, so choosing
                // another type in the selector needs no new command.
                Trigger(channel, (byte)number, _selectedEmergencyTestType.EmergencyTestType, daliDevice);
            });

            SetEmergencyLevel = new DelegateBasedCommand(() =>
            {
                // The percent value goes through ByteUtils.FromPercents, and the converted byte is
                // what reaches the device.
                daliDevice.SetEmergencyLevel(channel, (byte)number, ByteUtils.FromPercents(DesiredEmergencyLevelInPercents));
            });

            // Raises change notifications for the two computed "...IsPossible" properties with the
            // starting IsEnabled value.
            UpdateButtons(IsEnabled);

            // The event payload is inverted: true turns the row off and false turns it on again.
            _subscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => UpdateButtons(!b));

            // Function, duration and partial duration tests are always offered, with the function
            // test first so it is selected initially.
            var emergencyTestTypes = new List<EmergencyTestTypeViewModel>
            {
                new EmergencyTestTypeViewModel(EmergencyTestType.FunctionTest),
                new EmergencyTestTypeViewModel(EmergencyTestType.DurationTest),
                new EmergencyTestTypeViewModel(EmergencyTestType.PartialDurationTest),
            };

            // A battery duration test is offered only when the device cannot report battery
            // capacity directly.
            if (!daliDevice.Capabilities.HasImmediateInformationAboutBatteryCapacity)
            {
                emergencyTestTypes.Add(new EmergencyTestTypeViewModel(EmergencyTestType.BatteryDurationTest));
            }

            EmergencyTestTypes = emergencyTestTypes;

            // These get-only visibilities are fixed from the capabilities once and do not follow
            // later capability changes.
            RestModeVisibility = daliDevice.Capabilities.HasRestStatusInEmergencyLight ? Visibility.Visible : Visibility.Collapsed;
            InhibitModeVisibility = daliDevice.Capabilities.HasInhibitStatusInEmergencyLight ? Visibility.Visible : Visibility.Collapsed;
            EmergencyLevelControlVisibility = daliDevice.Capabilities.CanSetEmergencyLevel ? Visibility.Visible : Visibility.Collapsed;
        }



        // METHODS
        private void UpdateButtons(bool isEnabled)
        {
            // Changes IsEnabled and notifies the computed properties only; the command
            // CanExecuteFlag values are left as they are.
            IsEnabled = isEnabled;

            OnPropertyChanged(nameof(StoppingTestsIsPossible));
            OnPropertyChanged(nameof(StartingTestsIsPossible));
        }

        private void Trigger(byte channel, byte device, EmergencyTestType emergencyTestType, Interfaces.IDaliDevice daliDevice)
        {
            // The previous result is cleared and both commands are disabled before the device
            // call, so neither can be sent again until a later LastTestStatus or "...IsPossible"
            // update enables it.
            EmergencyTestResult = "-";

            ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = false;
            ((DelegateBasedCommand)TriggerTestCommand).CanExecuteFlag = false;

            daliDevice.TriggerEmergencyTest(channel, device, emergencyTestType);
        }

        /// <summary>
        /// Leaves the aggregator so a disposed row stops receiving SwitchToReadWriteEvent updates.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
        }
    }
}
