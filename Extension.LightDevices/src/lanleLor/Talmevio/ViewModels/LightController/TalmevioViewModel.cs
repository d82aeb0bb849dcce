/*
 * Drives one light controller channel on the bus and mirrors what the device reports back. Each
 * command builds a single property write from the bound input value and hands it to the
 * communication controller for immediate execution. Read-back arrives as PropertyChanged events on
 * the channel's shared read data and is copied into the read-only display properties. All write
 * commands, including those of the calibration view model, start disabled and are then enabled or
 * disabled together by SwitchToReadWriteEvent. Unload must be called to detach from the read data
 * and the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.GUI.Controls;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.ViewModels.LightController;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel;
using Status = lanleLor.Base.Status;
using lanleLor.Talmevio.Devices;



namespace lanleLor.Talmevio.ViewModels.LightController
{
	public class TalmevioViewModel : ViewModelBase
	{
		/// <summary>
		/// Passed as the second WriteProperty argument by the switch, brightness and dimming
		/// writes; the set point and daylight factor writes pass 9 there instead.
		/// </summary>
		private const byte CommunicationObject = 6;
		private SwitchState _switchState;
		private ControlFunction _currentFunction;
		private Status _currentFunctionStatus;
		private byte _setBrightness;
		private byte _setPointWrite;
		private byte _setPointRead;
		private byte _daylightCompensationFactorWrite;
		private byte _daylightCompensationFactorRead;
		private byte _relativeDimming;
		private byte _brightnessValue;
		private byte _currentCalculatedSetPoint;
		private byte _currentSetPoint;
		private readonly ICommunicationController _communicationController;
		private readonly LightCalibrationViewModelBase _lightCalibrationViewModel;
		private readonly IEventAggregator _eventAggregator;
		private readonly SubscriptionToken _subscriptionToken;

		public SwitchState SwitchState
		{
			get { return _switchState; }
			// Set only by ValueReadHandler, so the shown state is always the last value read back
			// and never the one just requested.
			private set
			{
				_switchState = value;
				OnPropertyChanged(() => SwitchState);
			}
		}


		public byte BrightnessValue
		{
			get { return _brightnessValue; }
			private set
			{
				_brightnessValue = value; 
				OnPropertyChanged(() => BrightnessValue);
			}
		}

		public byte SetBrightness
		{
			get { return _setBrightness; }
			set
			{
				_setBrightness = value; 
				OnPropertyChanged(()=>SetBrightness);
			}
		}

		public byte SetPointRead
		{
			get { return _setPointRead; }
			set
			{
				_setPointRead = value;
				OnPropertyChanged(() => SetPointRead);
			}
		}
		public byte SetPointWrite
		{
			get { return _setPointWrite; }
			set
			{
				_setPointWrite = value;
				OnPropertyChanged(() => SetPointWrite);
			}
		}

		public byte DaylightCompensationFactorRead
		{
			get { return _daylightCompensationFactorRead; }
			private set
			{
				_daylightCompensationFactorRead = value;
				OnPropertyChanged(()=>DaylightCompensationFactorRead);
			}
		}

		public byte DaylightCompensationFactorWrite
		{
			get { return _daylightCompensationFactorWrite; }
			set
			{
				_daylightCompensationFactorWrite = value;
				OnPropertyChanged(() => DaylightCompensationFactorWrite);
			}
		}
		public byte RelativeDimming
		{
			get { return _relativeDimming; }
			set
			{
				_relativeDimming = value;
				OnPropertyChanged(() => RelativeDimming);
			}
		}

		public byte CurrentCalculatedSetPoint
		{
			get { return _currentCalculatedSetPoint; }
			private set
			{
				_currentCalculatedSetPoint = value;
				OnPropertyChanged(()=>CurrentCalculatedSetPoint);
			}
		}

		public byte CurrentSetPoint
		{
			get { return _currentSetPoint; }
			private set
			{
				_currentSetPoint = value;
				OnPropertyChanged(() => CurrentSetPoint);
			}
		}

		public ControlFunction CurrentFunction
		{
			get { return _currentFunction; }
			set
			{
				if (_currentFunction == value) return;
				_currentFunction = value;
				OnPropertyChanged(()=>CurrentFunction);
			}
		}

		public Status CurrentFunctionStatus
		{
			get { return _currentFunctionStatus; }
			set
			{
				_currentFunctionStatus = value; 
				OnPropertyChanged(()=>CurrentFunctionStatus);
			}
		}

		public ICommand SwitchOutput { get; }
		public ICommand SetBrightnessCommand { get; }
		public ICommand ToggleFunctionStatus { get; }
		public ICommand WriteSetPoint { get; }
		public ICommand WriteDaylightCompensationFactor { get; }
		public ICommand StartDimming { get; }


		public IData Data { get; }
		public int Channel { get; }

		public Visibility SensorValue4567Visibility { get; private set; }
		public Visibility SensorValue23Visibility { get; private set; }

		public List<string> SensorLabels { get; private set; }
		public List<string> ComboBoxItemsContent { get; private set; }

		public SensorValuesViewModel SensorValue { get;}

		public LightCalibrationViewModelBase LightCalibrationViewModel => _lightCalibrationViewModel;

		public OffsetViewModel Offset { get; private set; }

		/// <summary>
		/// Channel selects this view model's entry in DataExtension.DataExt, so every read value
		/// and write here belongs to that one channel.
		/// </summary>
		public TalmevioViewModel(	ICommunicationControllerService communicationControlerService,
								DataExtension dataExtension,
								DlrsLightCalibrationViewModel.Factory dlrsLightCalibrationViewModelFactory,
								TalmevioLightCalibrationViewModel.Factory talmevioLightCalibrationViewModelFactory,
								int channel,
								LightControllerDeviceParams description,
								SensorValuesViewModel sensorValue,
								DaliCommandsManager commandsManager,
								IEventAggregator eventAggregator)
		{
			_eventAggregator = eventAggregator;
			_communicationController = communicationControlerService.ControllerInstance;
			Channel = channel;
			SensorValue = sensorValue;
			Data = dataExtension.DataExt[Channel];
			// Devices flagged with different calibration logic get the Dlrs calibration view
			// model; all others get the Talmevio one.
			if (description.HasDifferentLightCalibrationLogic)
				_lightCalibrationViewModel = dlrsLightCalibrationViewModelFactory();
			else
				_lightCalibrationViewModel = talmevioLightCalibrationViewModelFactory();

			CreateLabels();
			// Sensors 4 to 7 are shown only when the device has exactly 8 sensors, and sensors 2
			// and 3 are hidden only when it has exactly 2; with 4 sensors the first is collapsed
			// and the second visible.
			SensorValue4567Visibility = description.NumberOfSensors != 8 ? Visibility.Collapsed : Visibility.Visible;
			SensorValue23Visibility = description.NumberOfSensors == 2 ? Visibility.Collapsed : Visibility.Visible;

			Offset = new OffsetViewModel((byte)channel, commandsManager);

			// One builder instance is captured by every command lambda below.
			var propertiesGenerator = new OperationBasedBuilder();
			SwitchOutput = new DelegateBasedCommand(
				() =>
				{
					// Acts as a toggle based on the read-back state: it writes 1 while the output
					// reads Off and 0 for any other state.
					var operation = propertiesGenerator
							.WriteProperty(212, CommunicationObject, new[] { SwitchState == SwitchState.Off ? (byte)1 : (byte)0 }, PropertyDataType.UnsignedChar, 1)
							.BuildOperation($"SwitchOutput{Channel}");

					_communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
				}

			);
			SetBrightnessCommand = new DelegateBasedCommand(
				() =>
				{
					var operation = propertiesGenerator
						.WriteProperty(214, CommunicationObject, new[] { SetBrightness }, PropertyDataType.UnsignedChar, 1)
						.BuildOperation($"SetBrightnessTo{SetBrightness}On{Channel}");
					_communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
				}
			);
			ToggleFunctionStatus = new DelegateBasedCommand(
				() =>
				{
					byte property = 0;
					switch (CurrentFunction)
					{
						case ControlFunction.JustDimmer:
							property = 8;
							break;

						case ControlFunction.CntrlFunction:
							property = 8;
							break;

						case ControlFunction.SlaveFunction:
							property = 7;
							break;

						case ControlFunction.StairFunction:
							property = 6;
							break;	
					}

					// Toggles the status of the selected function: it writes 0 while the status
					// reads On and 1 otherwise. The status itself changes only when
					// ValueReadHandler sees the matching value read back.
					byte value = CurrentFunctionStatus == Status.On ? (byte)0 : (byte)1;
		
					var operation = propertiesGenerator
						.WriteProperty(20, property, new[] { value }, PropertyDataType.UnsignedChar, 1)
						.BuildOperation($"SwitchTo{value}Function{CurrentFunction}");
					_communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
				});

			WriteSetPoint = new DelegateBasedCommand(
				() =>
				{
					var operation = propertiesGenerator
						.WriteProperty(221, 9, new[] { SetPointWrite, (byte)0 }, PropertyDataType.Generic02, 1)
						.BuildOperation("WriteSetPoint");
					_communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
				});

			WriteDaylightCompensationFactor = new DelegateBasedCommand(
				() =>
				{
					var operation = propertiesGenerator
						.WriteProperty(225, 9, new[] { DaylightCompensationFactorWrite }, PropertyDataType.UnsignedChar, 1)
						.BuildOperation("WriteDayLightCompensationFactor");
					_communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
				});

			StartDimming = new DelegateBasedCommand(
				() =>
				{
					var operation = propertiesGenerator
						.WriteProperty(213, CommunicationObject, new[] { RelativeDimming }, PropertyDataType.UnsignedChar, 1)
						.BuildOperation($"StartDimmingTo{RelativeDimming}");
					_communicationController.ScheduleOperationForImmediateExecution(operation);
				});

			// Data.Read must implement both INotifyPropertyChanged and IDictionary<string,
			// object>, because ValueReadHandler looks up the changed value by name; a cast fails
			// with InvalidCastException if it does not.
			var values = (INotifyPropertyChanged)Data.Read;
			values.PropertyChanged += ValueReadHandler;

			// Writes are disabled until the event enables them. A true payload disables them and
			// false enables them, since the handler passes the negated value.
			ToggleWriteOperations(false);
			// Taken from the read data once here. ValueReadHandler compares each status update
			// against this value to decide whether to apply it.
			CurrentFunction = (ControlFunction) Data.Read.CurrentFunction;
			_subscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b => ToggleWriteOperations(!b));
		}

		/// <summary>
		/// Sets the same flag on every write command of this channel and of its calibration view
		/// model so that the whole view switches between read-only and writable at once.
		/// </summary>
		private void ToggleWriteOperations(bool allowWriteOperations)
		{
			ToggleCommand(WriteSetPoint, allowWriteOperations);
			ToggleCommand(WriteDaylightCompensationFactor, allowWriteOperations);
			ToggleCommand(StartDimming, allowWriteOperations);
			ToggleCommand(ToggleFunctionStatus, allowWriteOperations);
			ToggleCommand(SetBrightnessCommand, allowWriteOperations);
			ToggleCommand(SwitchOutput, allowWriteOperations);

			ToggleCommand(_lightCalibrationViewModel.EnableCalibration, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.DisableCalibration, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.SwitchOn, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.SwitchOff, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.Write, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.ArtificialLight, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.DayLight, allowWriteOperations);
			ToggleCommand(_lightCalibrationViewModel.ToggleCalibration, allowWriteOperations);

		}

		private void ToggleCommand(ICommand command, bool allow)
		{
			// Only DelegateBasedCommand instances carry the flag; any other ICommand is left
			// unchanged without an error.
			var cmd = command as DelegateBasedCommand;
			if (cmd == null) return;
			cmd.CanExecuteFlag = allow;
		}

		/// <summary>
		/// Looks up the changed entry by name, ignores any value that is not a byte array, and
		/// takes its first byte. Each name is handled by exactly one branch.
		/// </summary>
		private void ValueReadHandler(object sender, PropertyChangedEventArgs e)
		{
			var values = (IDictionary<string, object>)Data.Read;
			var valueSliceAsArray = values[e.PropertyName] as byte[];
			if (valueSliceAsArray == null) return;

			if (e.PropertyName == "SwitchOnOff")
			{
				SwitchState = (SwitchState) valueSliceAsArray[0];
				return;
			}
			// Each of the three function status entries is applied only while its own function is
			// selected. JustDimmer has no matching entry here, so its status is not refreshed from
			// read-back.
			if (e.PropertyName == "SlaveControl" && CurrentFunction == ControlFunction.SlaveFunction)
			{
				CurrentFunctionStatus = valueSliceAsArray[0] == 1 ? Status.On : Status.Off;
				return;
			}
			if (e.PropertyName == "StairControl" && CurrentFunction == ControlFunction.StairFunction)
			{
				CurrentFunctionStatus = valueSliceAsArray[0] == 1 ? Status.On : Status.Off;
				return;
			}
			if (e.PropertyName == "LightControl" && CurrentFunction == ControlFunction.CntrlFunction)
			{
				CurrentFunctionStatus = valueSliceAsArray[0] == 1 ? Status.On : Status.Off;
				return;
			}
			// These branches use nameof, so the read data keys must spell BrightnessValue,
			// CurrentCalculatedSetPoint and CurrentSetPoint exactly as the properties do.
			if (e.PropertyName == nameof(BrightnessValue))
			{
				BrightnessValue = valueSliceAsArray[0];
				return;
			}
			if (e.PropertyName == nameof(CurrentCalculatedSetPoint))
			{
				CurrentCalculatedSetPoint = valueSliceAsArray[0];
				return;
			}
			if (e.PropertyName == nameof(CurrentSetPoint))
			{
				CurrentSetPoint = valueSliceAsArray[0];
				return;
			}
			if (e.PropertyName == "DayLightCompensationFactor")
			{
				DaylightCompensationFactorRead = valueSliceAsArray[0];
				return;
			}
			if (e.PropertyName == "SetPoint")
			{
				SetPointRead = valueSliceAsArray[0];
				return;
			}
		}

		private void CreateLabels()
		{
			var sensorPattern = (string)LocalizableStrings.Messages["SensorPattern"];
			// Always builds eight labels, "SensorPattern" formatted with 1 to 8. Unused sensors
			// are hidden by the visibility properties rather than by a shorter list.
			SensorLabels = Enumerable.Range(1, 8).Select(i => string.Format(sensorPattern, i)).ToList();

			ComboBoxItemsContent = new RelativeDimmingLabelCreator().CreateLabels();
		}

		/// <summary>
		/// Detaches from the shared read data and the event aggregator so that neither keeps
		/// calling this instance, then unloads the child view models before the base class.
		/// </summary>
		public override void Unload()
		{
			var values = (INotifyPropertyChanged)Data.Read;
			values.PropertyChanged -= ValueReadHandler;
			_eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
			_lightCalibrationViewModel.Unload();
			SensorValue.Unload();
			base.Unload();
		}

		/// <summary>
		/// Callers supply only these four arguments; the services, factories and event aggregator
		/// in the constructor come from the container.
		/// </summary>
		public delegate TalmevioViewModel Factory(int channel, LightControllerDeviceParams description, SensorValuesViewModel sensorValue, DaliCommandsManager commandsManager);
	}
}
