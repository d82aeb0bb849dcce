/*
 * Backs a sensor calibration screen. Device status arrives as change notifications from the read
 * objects of the shared data extension, and is split into status, enabled, available and running
 * properties for binding. Three commands each build a one-byte property write and queue it on the
 * communication controller. The switch commands work differently: they store 0 or 1 in the write
 * dictionary and then run the connection controller's write command with the same key. A mode
 * event from the event aggregator enables or disables the write and switch commands, and Unload
 * must run to drop that subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Base.Logger;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.LightController
{
    public abstract class LightCalibrationViewModelBase : ViewModelBase
    {
        private readonly Logger _logger = Logger.GetLogger();
        
        private Visibility _calibrationStatusVisibility = Visibility.Collapsed;
        /// <summary>
        /// Status byte value that marks calibration as enabled; it is compared against the first
        /// byte of LightCalibration.
        /// </summary>
        protected const byte LightCalibrationEnabledFlag = 1;
        /// <summary>
        /// Status byte value meaning calibration is unavailable; any other value, including 0,
        /// counts as available.
        /// </summary>
        protected const byte LightCalibrationUnavailableFlag = 255;
        private bool _lightCalibrationIsEnabled;
        private bool _lightCalibrationIsAvailable;
        /// <summary>
        /// Holds the raw status byte, not a 0/1 flag, so a value such as 255 passes through
        /// unchanged.
        /// </summary>
        private int _isEnableDisableCalibrationButtonChecked;

        private bool _calibrationIsRunning;

        private int _lightCalibrationStatus;

        private int _artificialLightStatus;

        private int _dayLightStatus;
        protected ICommunicationController CommunicationController;
        protected IConnectionController ConnectionController;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommandUtils _commandUtils;
        /// <summary>
        /// Shared data model: its Read objects feed the status handler and its Write dictionary
        /// carries the switch values.
        /// </summary>
        protected readonly DataExtension _dataExtension;
        protected LightCalibrationViewModelBase(
            ICommunicationControllerService communicationControllerService,
            IConnectionController connectionController,
            IEventAggregator eventAggregator,
            ICommandUtils commandUtils,
            DataExtension dataExtension)
        {
            CalibrationStatusVisibility = Visibility.Collapsed;

            CommunicationController = communicationControllerService.ControllerInstance;
            _eventAggregator = eventAggregator;
            ConnectionController = connectionController;
            _commandUtils = commandUtils;
            _dataExtension = dataExtension;

            // Every read object must implement INotifyPropertyChanged, or this cast throws
            // InvalidCastException during construction.
            foreach (IData data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged += LightCalibrationViewModelBasePropertyChanged;
            }

            // Assigns the connection controller's own command object, so enabling or disabling it
            // in SetConfigurationMode acts on that same instance.
            Write = connectionController.Write;

            SwitchOn = new DelegateBasedCommand<string>(InternalSwitchOn);
            SwitchOff = new DelegateBasedCommand<string>(InternalSwitchOff);

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
            // One builder is captured by all three command lambdas and reused for every operation
            // they build.
            IBuilder builder = new OperationBasedBuilder();

            ToggleCalibration = new DelegateBasedCommand(() =>
            {
                // Decides from the last reported state: running sends 0, otherwise 1.
                // CalibrationIsRunning changes only when a new status is read back, so a second
                // click before the device reports sends the same value again.
                var value = CalibrationIsRunning ? new byte[] { 0 } : new byte[] { 1 };
                // The three commands differ only in the first argument of WriteProperty and in the
                // operation name; each writes one unsigned byte.
                IOperation operation = builder.WriteProperty(228, 9, value, PropertyDataType.PDTUnsignedChar, 1)
                                              .BuildOperation("ToggleCalibration");
                // The operation is only queued here; the resulting device state reaches this view
                // model solely through the read-back handler.
                CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            ArtificialLight = new DelegateBasedCommand(() =>
            {
                // Always writes 1, whatever the current status.
                var value = new byte[] { 1 };
                IOperation operation = builder.WriteProperty(226, 9, value, PropertyDataType.PDTUnsignedChar, 1)
                                              .BuildOperation("StartArtificialLightCalibration");
                CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });

            DayLight = new DelegateBasedCommand(() =>
            {
                var value = new byte[] { 1 };
                IOperation operation = builder.WriteProperty(227, 9, value, PropertyDataType.PDTUnsignedChar, 1)
                                              .BuildOperation("StartDaylightCalibration");
                CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            });
        }

        public override void Unload()
        {
            // Without this, the aggregator would keep delivering mode changes to this instance
            // after the screen is unloaded.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
            foreach (IData data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged -= LightCalibrationViewModelBasePropertyChanged;
            }
            base.Unload();
        }

        public virtual bool LightCalibrationIsEnabled
        {
            get { return _lightCalibrationIsEnabled; }
            set
            {
                _lightCalibrationIsEnabled = value;
                OnPropertyChanged(() => LightCalibrationIsEnabled);
            }
        }

        public bool CalibrationIsRunning
        {
            get { return _calibrationIsRunning; }
            set
            {
                _calibrationIsRunning = value;
                OnPropertyChanged(() => CalibrationIsRunning);
            }
        }

        public bool LightCalibrationIsAvailable
        {
            get { return _lightCalibrationIsAvailable; }
            set
            {
                _lightCalibrationIsAvailable = value;
                OnPropertyChanged(() => LightCalibrationIsAvailable);
            }
        }

        public int IsEnableDisableCalibrationButtonChecked
        {
            get { return _isEnableDisableCalibrationButtonChecked; }
            set
            {
                _isEnableDisableCalibrationButtonChecked = value;
                OnPropertyChanged(() => IsEnableDisableCalibrationButtonChecked);
            }
        }

        public int LightCalibrationStatus
        {
            get { return _lightCalibrationStatus; }
            set
            {
                _lightCalibrationStatus = value;
                OnPropertyChanged(() => LightCalibrationStatus);
            }
        }
        public int ArtificialLightStatus
        {
            get { return _artificialLightStatus; }
            set
            {
                _artificialLightStatus = value;
                OnPropertyChanged(() => ArtificialLightStatus);
            }
        }
        public int DayLightStatus
        {
            get { return _dayLightStatus; }
            set
            {
                _dayLightStatus = value;
                OnPropertyChanged(() => DayLightStatus);
            }
        }
        public Visibility CalibrationStatusVisibility
        {
            get
            {
                return _calibrationStatusVisibility;
            }
            set
            {
                _calibrationStatusVisibility = value;
                OnPropertyChanged(() => CalibrationStatusVisibility);
            }
        }

        public ICommand EnableCalibration { get; protected set; }
        public ICommand DisableCalibration { get; protected set; }
        public ICommand ToggleCalibration { get; protected set; }
        public ICommand ArtificialLight { get; protected set; }
        public ICommand DayLight { get; protected set; }
        public ICommand Write { get; }
        public ICommand SwitchOn { get; }
        public ICommand SwitchOff { get; }

        private void LightCalibrationViewModelBasePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of LightCalibration triggers a refresh; a change to DayLight or
            // ArtificialLight alone is picked up on the next LightCalibration change.
            if (e.PropertyName == "LightCalibration")
            {
                // dynamic defers member lookup to run time, so a read object lacking these members
                // throws a runtime binder exception here.
                dynamic readData = sender;
                var status = (readData.LightCalibration as byte[]);
                var dayLightValue = (readData.DayLight as byte[]);
                var artificialLightValue = (readData.ArtificialLight as byte[]);
                // LightCalibration and DayLight must each hold at least one byte or nothing is
                // updated; ArtificialLight is checked later and is optional.
                if (status == null || status.Length < 1 || dayLightValue == null || dayLightValue.Length < 1)
                {
                    return;
                }

                var lightCalibration = status[0];
                var dayLight = dayLightValue[0];
                // Status byte 1 gives enabled, available and running all true. Byte 0 gives
                // enabled and running false, available true. Byte 255 gives enabled false,
                // available false, running false.
                LightCalibrationIsEnabled = lightCalibration == LightCalibrationEnabledFlag;
                LightCalibrationIsAvailable = lightCalibration != LightCalibrationUnavailableFlag;
                LightCalibrationStatus = lightCalibration;
                DayLightStatus = dayLight;
                IsEnableDisableCalibrationButtonChecked = lightCalibration;
                CalibrationIsRunning = lightCalibration != 0 && lightCalibration != LightCalibrationUnavailableFlag;
                // The properties above are already set when a missing ArtificialLight value ends
                // the handler, so ArtificialLightStatus keeps its previous value.
                if (artificialLightValue == null || artificialLightValue.Length < 1)
                {
                    return;
                }
                var artificialLight = artificialLightValue[0];
                ArtificialLightStatus = artificialLight;
            }
        }

        /// <summary>
        /// The value is stored in the write dictionary under the parameter name, and that same name
        /// is passed to the write command, so both must match; an existing entry is overwritten.
        /// </summary>
        private void InternalSwitchOnOff(string parameter, bool position)
        {
            // set the data model to be sent
            IDictionary<string, object> writeData = _dataExtension.Data.Write;
            writeData[parameter] = position ? 1 : 0;

            // sent the command
            ConnectionController.Write.Execute(parameter);
        }

        private void InternalSwitchOn(string parameter)
        {
            InternalSwitchOnOff(parameter, true);
        }

        private void InternalSwitchOff(string parameter)
        {
            InternalSwitchOnOff(parameter, false);
        }

        /// <summary>
        /// A true argument disables Write, SwitchOn and SwitchOff and logs read-only; false enables
        /// them again. ToggleCalibration, ArtificialLight and DayLight are not touched by either
        /// branch.
        /// </summary>
        private void SetConfigurationMode(bool enable)
        {
            if (enable)
            {
                _logger.LogInfo("Changing mode to read only.");
                _commandUtils.DisableCommands(Write, SwitchOn, SwitchOff);
            }
            else
            {
                _logger.LogInfo("Changing mode to read and write.");
                _commandUtils.EnableCommands(Write, SwitchOn, SwitchOff);
            }
        }
    }
}
