/*
 * Holds the displayed state of one emergency device on one channel as bindable properties, and
 * exposes commands that start or cancel an emergency test on it. Most setters only store a value
 * and raise a change notification. The LastTestStatus setter also decides whether starting or
 * stopping is allowed, and those flags push their result onto the two commands through the
 * dispatcher. A SwitchToReadWriteEvent subscription taken in the constructor re-evaluates the
 * buttons, and Dispose releases it. Text fields show "-" until a setter supplies a value.
 */
using System;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.Dgsx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

using Status = lanleLor.Base.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
	public class EmergencyDeviceRowViewModel : ViewModelBase
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IDispatcherService _dispatcherService;
		private readonly SubscriptionToken _subscriptionToken;
		private string _emergencyLevel;
		private EmergencyTestType _emergencyTestType;
		private string _errorMessage;
		private string _lastTest = "-";
		private EmergencyTestStatus _lastTestStatus;
		private string _lastTestStatusRendered = "-";
		private string _batteryCapacity = "-";
		private string _emergencyTestResult = "-";
		private bool _emergencyAutoTestPossible;
		private bool _additionalTestInformationAvailable;
		private string _autoTestPossibleRendered = "-";
		/// <summary>
		/// Starts true so that no error message is shown until a caller reports that the device
		/// does not respond.
		/// </summary>
		private bool _isEmergencyDeviceActive = true;
		private Status _testTimeout;
		private Status _lampFailure;
		private Status _converterFailure;
		private Status _restModeStatus;
		private Status _inhibitModeStatus;
		private bool _stoppingTestIsPossible;
		private bool _startingTestsIsPossible;
		private bool _emergencyConverterFailureInformationAvailable;

		public byte Channel { get; }
		public int Number { get; }
		/// <summary>
		/// Number is the zero-based device address passed to Trigger as a byte; DisplayedNumber is
		/// for the user, e.g. Number 0 is shown as 1.
		/// </summary>
		public int DisplayedNumber { get; }

		public bool IsEmergencyDeviceActive
		{
			get { return _isEmergencyDeviceActive; }
			set
			{
				_isEmergencyDeviceActive = value;
				// Only going inactive writes the message; setting the flag back to true leaves the
				// earlier ErrorMessage in place.
				if (!_isEmergencyDeviceActive) {
					ErrorMessage = string.Format(LocalizableStrings.Messages["EmergencyDeviceDoesNotRespond"].ToString(), DisplayedNumber);
				}
				OnPropertyChanged(() => IsEmergencyDeviceActive);
			}
		}

		public bool AdditionalTestInformationAvailable
		{
			get => _additionalTestInformationAvailable;
			internal set
			{
				_additionalTestInformationAvailable = value;
				OnPropertyChanged();
			}
		}

		public bool ConverterFailureInformationAvailable
		{
			get => _emergencyConverterFailureInformationAvailable;
			internal set
			{
				_emergencyConverterFailureInformationAvailable = value;
				OnPropertyChanged();
			}
		}

		public string ErrorMessage
		{
			get { return _errorMessage; }
			private set
			{
				_errorMessage = value;
				OnPropertyChanged(() => ErrorMessage);
			}
		}

		public string EmergencyLevel
		{
			get { return _emergencyLevel; }
			set
			{
				_emergencyLevel = value;
				OnPropertyChanged(() => EmergencyLevel);
			}
		}

		public bool AutoTestPossible
		{
			get { return _emergencyAutoTestPossible; }
			set
			{
				_emergencyAutoTestPossible = value;
				// Keeps the localized "Yes"/"No" text in step with the flag, replacing the initial
				// "-".
				AutoTestPossibleRendered = LocalizableStrings.Messages[value ? "Yes" : "No"].ToString();
				OnPropertyChanged(() => AutoTestPossible);
			}
		}

		public string AutoTestPossibleRendered
		{
			get { return _autoTestPossibleRendered; }
			private set
			{
				_autoTestPossibleRendered = value;
				OnPropertyChanged(() => AutoTestPossibleRendered);
			}
		}

		public string BatteryCapacity
		{
			get { return _batteryCapacity; }
			set
			{
				_batteryCapacity = value;
				OnPropertyChanged(() => BatteryCapacity);
			}
		}

		public string EmergencyTestResult
		{
			get { return _emergencyTestResult; }
			set
			{
				_emergencyTestResult = value;
				OnPropertyChanged(() => EmergencyTestResult);
			}
		}

		public EmergencyTestType LastTestType
		{
			get { return _emergencyTestType; }
			set
			{
				_emergencyTestType = value;
				OnPropertyChanged(() => LastTestType);
			}
		}

		public string LastTest
		{
			get { return _lastTest; }
			set
			{
				_lastTest = value;
				OnPropertyChanged(() => LastTest);
			}
		}

		public EmergencyTestStatus LastTestStatus
		{
			get { return _lastTestStatus; }
			set
			{
				_lastTestStatus = value;
				// PerformPossible and TestFailed are the only states that enable starting a test;
				// every other status enables stopping instead, so exactly one of the two actions
				// is offered.
				if (value == EmergencyTestStatus.PerformPossible || value == EmergencyTestStatus.TestFailed)
				{
					StartingTestsIsPossible = true;
					StoppingTestsIsPossible = false;
				}
				else
				{
					StartingTestsIsPossible = false;
					StoppingTestsIsPossible = true;
				}
				
				OnPropertyChanged(() => LastTestStatus);
			}
		}

		public Status TestTimeout
		{
			get { return _testTimeout; }
			set
			{
				_testTimeout = value;
				OnPropertyChanged(() => TestTimeout);
			}
		}

		public Status LampFailure
		{
			get => _lampFailure;
			internal set
			{
				_lampFailure = value;
				OnPropertyChanged(() => LampFailure);
			}
		}

		public Status ConverterFailure
		{
			get => _converterFailure;
			internal set
			{
				_converterFailure = value;
				OnPropertyChanged(() => ConverterFailure);
			}
		}

		public Status RestModeStatus
		{
			get { return _restModeStatus; }
			set
			{
				_restModeStatus = value;
				OnPropertyChanged(() => RestModeStatus);
			}
		}

		public Status InhibitModeStatus
		{
			get { return _inhibitModeStatus; }
			set
			{
				_inhibitModeStatus = value;
				OnPropertyChanged(() => InhibitModeStatus);
			}
		}

		public string LastTestStatusRendered
		{
			get { return _lastTestStatusRendered; }
			set
			{
				_lastTestStatusRendered = value;
				OnPropertyChanged(() => LastTestStatusRendered);
			}
		}

		public bool StoppingTestsIsPossible
		{
			// Masked by IsEnabled, so while the row is disabled this reports false even when the
			// test status would allow the action.
			get { return _stoppingTestIsPossible && IsEnabled; }
			private set
			{
				_stoppingTestIsPossible = value;
				// Reads back the masked getter rather than the raw value, so the command also
				// honours IsEnabled; the write runs through the dispatcher service.
				_dispatcherService.Invoke(() => ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = StoppingTestsIsPossible, System.Windows.Threading.DispatcherPriority.Normal);
				OnPropertyChanged(() => StoppingTestsIsPossible);
			}
		}

		public bool StartingTestsIsPossible
		{
			get { return _startingTestsIsPossible && IsEnabled; }
			private set
			{
				_startingTestsIsPossible = value;
				_dispatcherService.Invoke(() => ((DelegateBasedCommand<EmergencyTestType>)TriggerTestCommand).CanExecuteFlag = StartingTestsIsPossible, System.Windows.Threading.DispatcherPriority.Normal);
				OnPropertyChanged(() => StartingTestsIsPossible);
			}
		}

		public System.Windows.Input.ICommand StopTestCommand { get; }
		public System.Windows.Input.ICommand TriggerTestCommand { get; }

		/// <summary>
		/// IsEnabled and both commands are assigned before UpdateButtons, which casts the commands
		/// and reads IsEnabled.
		/// </summary>
		public EmergencyDeviceRowViewModel(byte channel, int number, IDgsxDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService, bool isEnabled)
		{
			_dispatcherService = dispatcherService;
			_eventAggregator = eventAggregator;
			IsEnabled = isEnabled;
			Channel = channel;
			Number = number;
			DisplayedNumber = number + 1;
			EmergencyLevel = "-";
			BatteryCapacity = "-";
			LastTest = "-";
			// The device number is cast to byte for the bus call, so values above 255 would wrap.
			StopTestCommand = new DelegateBasedCommand(() => Trigger(channel, (byte)number, EmergencyTestType.Cancel, daliDevice));
			TriggerTestCommand = new DelegateBasedCommand<EmergencyTestType>(emtt => Trigger(channel, (byte)number, emtt, daliDevice));
			UpdateButtons(IsEnabled);
			// The payload is inverted: a true payload disables the buttons and false enables them.
			_subscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => UpdateButtons(!b));
		}

		/// <summary>
		/// Changes only IsEnabled, keeping the stored start/stop flags, then re-evaluates both
		/// commands and notifies so bound views re-read the masked getters.
		/// </summary>
		private void UpdateButtons(bool isEnabled)
		{
			IsEnabled = isEnabled;
			_dispatcherService.Invoke(() =>
			  {
				  ((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = StoppingTestsIsPossible;
				  ((DelegateBasedCommand<EmergencyTestType>)TriggerTestCommand).CanExecuteFlag = StartingTestsIsPossible;
			  }, System.Windows.Threading.DispatcherPriority.Normal);
			OnPropertyChanged(() => StoppingTestsIsPossible);
			OnPropertyChanged(() => StartingTestsIsPossible);
		}

		private void Trigger(byte channel, byte device, EmergencyTestType emergencyTestType, IDgsxDevice daliDevice)
		{
			// Clears the previous result and disables both commands before sending; they stay
			// disabled until the LastTestStatus setter or UpdateButtons writes the flags again.
			EmergencyTestResult = "-";
			((DelegateBasedCommand)StopTestCommand).CanExecuteFlag = false;
			((DelegateBasedCommand<EmergencyTestType>)TriggerTestCommand).CanExecuteFlag = false;
			daliDevice.TriggerEmergencyTest(channel, device, emergencyTestType);
		}

		public override void Dispose()
		{
			base.Dispose();
			// Releases the subscription so the event aggregator no longer calls UpdateButtons on a
			// disposed row.
			_eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
		}
	}
}
