/*
 * Drives one channel's light controller view. The constructor picks a calibration view model,
 * builds labels and sensor visibility, and wires six write commands. Each command builds a
 * property-write operation through one shared builder and hands it to the communication
 * controller. Device values arrive through PropertyChanged on Data.Read and update the switch
 * state and the status of the current function. Write commands, including the calibration ones,
 * start disabled and are then gated together by SwitchToReadWriteEvent. Unload detaches the read
 * handler, the event subscription and the child view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.GUI.Controls;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Devices;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.LightController
{
    public class TalmevioViewModel : ViewModelBase
    {
        /// <summary>
        /// Second WriteProperty argument for the switching, brightness and dimming writes.
        /// Set-point and daylight writes pass 9 instead, and function toggles pass a value chosen
        /// per function.
        /// </summary>
        private const byte CommunicationObject = 6;
        private SwitchState _switchState;
        private ControlFunction _currentFunction;
        /// <summary>
        /// Changed from device reads only when the read property matches the selected function;
        /// ToggleFunctionStatus sends its inverse.
        /// </summary>
        private Status _currentFunctionStatus;
        private byte _setBrightness;
        private byte _setPoint;
        private byte _daylightCompensationFactor;
        private byte _relativeDimming;
        private readonly ICommunicationController _communicationController;
        /// <summary>
        /// Chosen once in the constructor; its commands are enabled and disabled together with this
        /// class's own write commands.
        /// </summary>
        private readonly LightCalibrationViewModelBase _lightCalibrationViewModel;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Kept so Unload can remove the write-access subscription, which would otherwise keep
        /// calling into this instance.
        /// </summary>
        private readonly SubscriptionToken _subscriptionToken;

        public SwitchState SwitchState
        {
            get { return _switchState;}
            // Only ValueReadHandler assigns this, from the device's SwitchOnOff value;
            // SwitchOutput reads it to decide what to send.
            private set
            {
                _switchState = value;
                OnPropertyChanged(() => SwitchState);
            }
        }

        public byte SetBrightness
        {
            get { return _setBrightness; }
            set
            {
                _setBrightness = value;
                OnPropertyChanged(() => SetBrightness);
            }
        }

        public byte SetPoint
        {
            get { return _setPoint; }
            set
            {
                _setPoint = value;
                OnPropertyChanged(() => SetPoint);
            }
        }

        public byte DaylightCompensationFactor
        {
            get { return _daylightCompensationFactor; }
            set
            {
                _daylightCompensationFactor = value;
                OnPropertyChanged(() => DaylightCompensationFactor);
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

        public ControlFunction CurrentFunction
        {
            get { return _currentFunction; }
            set
            {
                // Unlike the other setters, this skips PropertyChanged when the value is
                // unchanged.
                if (_currentFunction == value)
                {
                    return;
                }

                _currentFunction = value;
                OnPropertyChanged(() => CurrentFunction);
            }
        }

        public Status CurrentFunctionStatus
        {
            get { return _currentFunctionStatus; }
            set
            {
                _currentFunctionStatus = value; 
                OnPropertyChanged(() => CurrentFunctionStatus);
            }
        }

        public TalmevioViewModel(ICommunicationControllerService communicationControlerService,
            DataExtension dataExtension,
            DlrsLightCalibrationViewModel.Factory dlrsLightCalibrationViewModelFactory,
            TalmevioLightCalibrationViewModel.Factory talmevioLightCalibrationViewModelFactory,
            int channel,
            LightControllerDeviceParams description,
            SensorValuesViewModel sensorValue,
            DaliCommandsManager commandsManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _communicationController = communicationControlerService.ControllerInstance;
            Channel = channel;
            SensorValue = sensorValue;
            // Data is looked up by channel number, so channel must be a valid key of DataExt.
            Data = dataExtension.DataExt[Channel];

            // The cast gives the conditional a common type, since the two factories return
            // different calibration view model types.
            _lightCalibrationViewModel = description.HasDifferentLightCalibrationLogic
                ? (LightCalibrationViewModelBase) dlrsLightCalibrationViewModelFactory()
                : talmevioLightCalibrationViewModelFactory();

            CreateLabels();

            // With 8 sensors both groups show and with 2 both are hidden. Any other count, for
            // example 4, shows the 2/3 group and collapses the 4–7 group.
            SensorValue4567Visibility = description.NumberOfSensors == 8 ? Visibility.Visible : Visibility.Collapsed;
            SensorValue23Visibility = description.NumberOfSensors == 2 ? Visibility.Collapsed : Visibility.Visible;

            Offset = new OffsetViewModel((byte)channel, commandsManager);
            // One builder instance is shared by every command closure below. Each closure calls
            // WriteProperty and then BuildOperation on it per execution.
            IBuilder propertiesGenerator = new OperationBasedBuilder();

            SwitchOutput = new DelegateBasedCommand(() =>
            {
                // Sends the opposite of the last read state: Off sends 1 and any other state sends
                // 0, so the button toggles the output.
                IOperation operation = propertiesGenerator
                    .WriteProperty(212, CommunicationObject, 
                        new[]{ (byte) (SwitchState ==  SwitchState.Off ? 1 : 0) }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation(string.Format("SwitchOutput{0}", Channel), null);
                
                _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            SetBrightnessCommand = new DelegateBasedCommand(() =>
            {
                // The brightness byte goes out unchanged as a single unsigned char to property 214
                // on the communication object.
                IOperation operation = propertiesGenerator
                    .WriteProperty(214, CommunicationObject,
                        new[] { SetBrightness }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation(string.Format("SetBrightnessTo{0}On{1}", SetBrightness, Channel), null);

                _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            ToggleFunctionStatus = new DelegateBasedCommand(() =>
            {
                // Stays 0 for any function not listed. JustDimmer and CntrlFunction both map to 8.
                byte functionType = 0x00;
                switch (CurrentFunction)
                {
                    case ControlFunction.JustDimmer:
                        functionType = 8;
                        break;
                    case ControlFunction.CntrlFunction:
                        functionType = 8;
                        break;
                    case ControlFunction.SlaveFunction:
                        functionType = 7;
                        break;
                    case ControlFunction.StairFunction:
                        functionType = 6;
                        break;
                }

                // Inverts the shown status: Enabled sends 0 and anything else sends 1. The local
                // status is not changed here; it follows only when the device reports back through
                // ValueReadHandler.
                byte enable =  CurrentFunctionStatus == Status.Enabled ? (byte) 0 : (byte) 1;
                IOperation operation = propertiesGenerator
                    .WriteProperty(20, functionType,
                        new[] { enable }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation(string.Format("SwitchTo{0}Function{1}", enable, CurrentFunction), null);

                _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            WriteSetPoint = new DelegateBasedCommand(() =>
            {
                // Written as two bytes with the Generic02 type and the second byte fixed at zero.
                // For example, SetPoint 120 sends {120, 0}.
                IOperation operation = propertiesGenerator
                    .WriteProperty(221, 9,
                        new[] { SetPoint, (byte) 0 }, PropertyDataType.Generic02, 1)
                    .BuildOperation("WriteSetPoint", null);

                _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            WriteDaylightCompensationFactor = new DelegateBasedCommand(() =>
            {
                // A single unsigned char written to property 225 on object 9, the same object as
                // the set point.
                IOperation operation = propertiesGenerator
                    .WriteProperty(225, 9,
                        new[] { DaylightCompensationFactor }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation("WriteDayLightCompensationFactor", null);

                _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            StartDimming = new DelegateBasedCommand(() =>
            {
                // The relative dimming byte is sent as-is; the available values are listed by
                // ComboBoxItemsContent.
                IOperation operation = propertiesGenerator
                    .WriteProperty(213, CommunicationObject,
                        new[] { RelativeDimming }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation(string.Format("StartDimmingTo{0}",RelativeDimming), null);

                // Unlike the other commands, this passes the IOperation straight to the scheduler
                // instead of wrapping it in an OperationRequest.
                _communicationController.ScheduleOperationForImmediateExecution(operation);
            });

            ((INotifyPropertyChanged)Data.Read).PropertyChanged += ValueReadHandler;
            // Must come after all commands are created. ToggleCommand quietly skips null, so
            // calling it earlier would leave the commands enabled.
            ToggleWriteOperations(false);

            // Read once at construction; ValueReadHandler does not refresh it, so a later change
            // on the device is not reflected here.
            CurrentFunction = (ControlFunction)Data.Read.CurrentFunction;
            // A true payload disables writes and false enables them, because the flag is inverted
            // before use.
            _subscriptionToken = eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                ToggleWriteOperations(!b);
            });
        }

        /// <summary>
        /// Sets one flag on all write paths, both this channel's commands and the calibration view
        /// model's, so none can send while the others are blocked.
        /// </summary>
        private void ToggleWriteOperations(bool allowWriteOperations)
        {
            ToggleCommand(WriteSetPoint,allowWriteOperations);
            ToggleCommand(WriteDaylightCompensationFactor, allowWriteOperations);
            ToggleCommand(StartDimming,allowWriteOperations);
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
            // Only DelegateBasedCommand instances are gated. Any other ICommand implementation, or
            // null, is left as it is.
            var writeCommand = command as DelegateBasedCommand;
            if (writeCommand == null)
            {
                return;
            }

            writeCommand.CanExecuteFlag = allow;
        }

        /// <summary>
        /// Matches property names as plain strings, so renaming a property on Data.Read silently
        /// stops these updates. The status follows a control flag only when that flag belongs to
        /// the selected function. For example, StairControl = 1 with StairFunction selected gives
        /// Enabled, and any other value gives Disabled. JustDimmer has no branch, so its status
        /// never changes here.
        /// </summary>
        private void ValueReadHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SwitchOnOff")
            {
                SwitchState = (SwitchState) Data.Read.SwitchOnOff;
                return;
            }

            if (e.PropertyName == "SlaveControl" && CurrentFunction == ControlFunction.SlaveFunction)
            {
                CurrentFunctionStatus = Data.Read.SlaveControl == 1 ? Status.Enabled : Status.Disabled;
                return;
            }

            if (e.PropertyName == "StairControl" && CurrentFunction == ControlFunction.StairFunction)
            {
                CurrentFunctionStatus = Data.Read.StairControl == 1 ? Status.Enabled : Status.Disabled;
                return;
            }

            if (e.PropertyName == "LightControl" && CurrentFunction == ControlFunction.CntrlFunction)
            {
                CurrentFunctionStatus = Data.Read.LightControl == 1 ? Status.Enabled : Status.Disabled;
            }
        }

        private void CreateLabels()
        {
            // Always builds eight labels, numbered 1 to 8 through the localized pattern, whatever
            // the sensor count. Visibility alone hides the unused ones.
            string sensorPattern = (string)LocalizableStrings.Messages["SensorPattern"];
            SensorLabels = Enumerable.Range(1, 8)
                .Select(i => string.Format(sensorPattern, i))
                .ToList();
            
            ComboBoxItemsContent = new RelativeDimmingLabelCreator().CreateLabels();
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

        public SensorValuesViewModel SensorValue { get; }

        public LightCalibrationViewModelBase LightCalibrationViewModel
        {
            get { return _lightCalibrationViewModel; }
        }

        public OffsetViewModel Offset { get; private set; }

        /// <summary>
        /// Autofac fills the other constructor parameters from the container; callers pass only
        /// these four runtime values.
        /// </summary>
        public delegate TalmevioViewModel Factory(int channel,
            LightControllerDeviceParams description,
            SensorValuesViewModel sensorValue,
            DaliCommandsManager commandsManager);

        /// <summary>
        /// Detaches from Data.Read and the event aggregator before unloading the children. Without
        /// this, the shared data object and the aggregator keep this view model alive and keep
        /// calling it.
        /// </summary>
        public override void Unload()
        {
            ((INotifyPropertyChanged)Data.Read).PropertyChanged -= ValueReadHandler;
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_subscriptionToken);
            _lightCalibrationViewModel.Unload();
            SensorValue.Unload();
            base.Unload();
        }
    }
}
