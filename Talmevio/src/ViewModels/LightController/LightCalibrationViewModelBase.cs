/*
 * A base view model that mirrors the device's light calibration values into bindable properties
 * and writes on/off values for named outputs. The constructor hooks PropertyChanged on every read
 * object in the data extension. When "LightCalibration" changes, the handler copies the
 * calibration, artificial light and daylight values into properties. SwitchOn and SwitchOff store
 * 1 or 0 in the write data under the given key, then run the connection controller's Write command
 * with that key. A SwitchToReadWriteEvent subscription disables or enables Write, SwitchOn and
 * SwitchOff, and Unload removes that subscription.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Models;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Logger;
using lanleLor.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.LightController
{
    public abstract class LightCalibrationViewModelBase : ViewModelBase
    {
        protected const byte LightCalibrationEnabledFlag = 0x01;
        /// <summary>
        /// A calibration value equal to this marks calibration as unavailable in the
        /// property-changed handler.
        /// </summary>
        protected const byte LightCalibrationUnavailableFlag = 0xFF;

        private readonly Logger _logger = Logger.GetLogger();
        private bool _lightCalibrationIsEnabled = false;
        private bool _calibrationIsRunning = false;

        protected ICommunicationController CommunicationController;
        protected IConnectionController ConnectionController;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommandUtils _commandUtils;
        protected readonly DataExtension _dataExtension;

        private bool _lightCalibrationIsAvailable = false;
        private int _isEnableDisableCalibrationButtonChecked;
        private int _lightCalibrationStatus;
        private int _artificialLightStatus;
        private int _dayLightStatus;
        private Visibility _calibrationStatusVisibility = Visibility.Collapsed;

        protected LightCalibrationViewModelBase(ICommunicationControllerService communicationControllerService, IConnectionController connectionController,
            IEventAggregator eventAggregator, ICommandUtils commandUtils, DataExtension dataExtension)
        {
            CommunicationController = communicationControllerService.ControllerInstance;
            _eventAggregator = eventAggregator;
            ConnectionController = connectionController;
            _commandUtils = commandUtils;
            _dataExtension = dataExtension;

            // Each DataExt item's Read object is cast to INotifyPropertyChanged, so an item whose
            // Read does not implement it throws InvalidCastException here and construction fails.
            foreach (var data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged += LightCalibrationViewModelBasePropertyChanged;
            }

            // Write is read once from the connection controller, so the command disabled in
            // read-only mode is the one taken here.
            Write = connectionController.Write;
            SwitchOn = new DelegateBasedCommand<string>(InternalSwitchOn);
            SwitchOff = new DelegateBasedCommand<string>(InternalSwitchOff);

            // This subscription stays active until Unload runs.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
            foreach (var data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged -= LightCalibrationViewModelBasePropertyChanged;
            }
            base.Unload();
        }

        #region Properties
        /// <summary>
        /// This property is virtual so derived screens can replace how the enabled state is stored
        /// or reported.
        /// </summary>
        public virtual bool LightCalibrationIsEnabled
        {
            get { return _lightCalibrationIsEnabled;  }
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
            get { return _calibrationStatusVisibility; }
            set
            {
                _calibrationStatusVisibility = value;
                OnPropertyChanged(() => CalibrationStatusVisibility);
            }
        }

        /// <summary>
        /// These commands have protected setters and are not assigned in this class, so they stay
        /// null unless a derived class sets them.
        /// </summary>
        public ICommand EnableCalibration { get; protected set; }
        public ICommand DisableCalibration { get; protected set; }
        public ICommand ToggleCalibration { get; protected set; }
        public ICommand ArtificialLight { get; protected set; }
        public ICommand DayLight { get; protected set; }
        public ICommand Write { get;}

        public ICommand SwitchOn { get; }
        public ICommand SwitchOff { get; }
        #endregion
        #region Methods

        private void LightCalibrationViewModelBasePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sender is used as dynamic, so LightCalibration, DayLight and ArtificialLight are
            // resolved at runtime, and a sender without them throws when the property name
            // matches.
            dynamic data = sender;
            if (e.PropertyName == "LightCalibration")
            {
                // Only a change to LightCalibration triggers a refresh. All three values must be
                // non-null, otherwise the update is skipped and the previous status values are
                // kept.
                if (data.LightCalibration == null || data.DayLight == null || data.ArtificialLight == null)
                {
                    return;
                }

                // For example, a calibration value of 0xFF sets availability to false and the
                // status to 255, while a value of 0x01 sets availability to true and the status to
                // 1.
                LightCalibrationIsAvailable = data.LightCalibration != LightCalibrationUnavailableFlag;
                LightCalibrationStatus = (byte)data.LightCalibration;
                ArtificialLightStatus = (byte)data.ArtificialLight;
                DayLightStatus = (byte)data.DayLight;
            }
        }

        /// <summary>
        /// The value is stored under the parameter key before Write runs, so the write finds the
        /// new value. The same key is passed to Write to name the entry to send.
        /// </summary>
        private void InternalSwitchOnOff(string parameter, bool position)
        {
            ((IDictionary<string, object>)_dataExtension.Data.Write)[parameter] = position ? 1 : 0;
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
        /// A true argument logs read-only mode and disables the three commands, and false enables
        /// them again. The calibration and light commands set by derived classes are not changed
        /// here.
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
        #endregion
    }
}
