/*
 * Initialize must run first, because it fixes the measurement unit and the threshold-change flag
 * that UpdateCurrentLoadPercentage and the four commands rely on. The thresholds arrive later
 * through a callback and are set through the limit properties. The caller feeds in live current
 * and power through UpdateCurrentLoadPercentage. SetReadWriteMode gates the commands, and a
 * simulated device keeps them disabled.
 */
using System;
using System.Linq;
using System.Windows;

using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model.Energy;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels.Energy
{
    /// <summary>
    /// Load monitoring of the selected output: the monitoring option and unit (from the output's
    /// parameters or its template), the four thresholds read from the device and the current load
    /// placed among them; the thresholds are changed through the energy measurement service.
    /// </summary>
    public class MonitoringLoadStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Four ranges of 25 each fill the scale from 0 to 100.
        /// </summary>
        private const int RangePercentage = 25;

        private readonly IEnergyMeasurementService _energyMeasurementService;
        private readonly IEnergyMeasurementTemplateService _energyMeasurementTemplateService;
        private readonly EnergyOutputs _energyOutputs;
        private readonly IMessageBoxService _messageBoxService;

        private uint _overloadLimit;
        private uint _inOperationLimit;
        private uint _underloadLimit;
        private uint _standbyLimit;
        private int _currentLoadPercentage;
        private string _chosenOptionText;
        private string _powerCurrentText;
        private bool _isNotReadOnlyMode;
        /// <summary>
        /// Power means watts; otherwise the load is a current in mA. Both the threshold scaling and
        /// the load scaling depend on it.
        /// </summary>
        private LoadMonitoringMeasurementUnit _measurementUnit;
        /// <summary>
        /// Threshold changes are sent to the device only while this is true; otherwise the user
        /// gets an information message.
        /// </summary>
        private bool _isChangeThresholdMirerenActive;

        public System.Windows.Input.ICommand SetOverloadMaximumThresholdCommand { get; }
        public System.Windows.Input.ICommand SetInOperationOverloadThresholdCommand { get; }
        public System.Windows.Input.ICommand SetUnderloadInOperationThresholdCommand { get; }
        public System.Windows.Input.ICommand SetStandbyUnderloadThresholdCommand { get; }

        public MonitoringLoadStatusViewModel(SasDevice device, ISahParameterServices parameterServices, EnergyOutputs energyOutputs, IMessageBoxService messageBoxService)
        {
            _energyMeasurementService = parameterServices.GetService<IEnergyMeasurementService>();
            _energyMeasurementTemplateService = parameterServices.GetService<IEnergyMeasurementTemplateService>();
            _energyOutputs = energyOutputs;
            _messageBoxService = messageBoxService;

            Caption = LocalizableStrings.Messages["MonitoringLoadStatus"].ToString();
            // Each lambda reads its limit property when the command runs, so the value currently
            // bound in the view is the one sent.
            SetOverloadMaximumThresholdCommand = new DelegateBasedCommand(() => SetThreshold(_energyMeasurementService.SetOverloadMaximumThreshold, OverloadLimit));
            SetInOperationOverloadThresholdCommand = new DelegateBasedCommand(() => SetThreshold(_energyMeasurementService.SetInOperationOverloadThreshold, InOperationLimit));
            SetUnderloadInOperationThresholdCommand = new DelegateBasedCommand(() => SetThreshold(_energyMeasurementService.SetUnderloadInOperationThreshold, UnderloadLimit));
            SetStandbyUnderloadThresholdCommand = new DelegateBasedCommand(() => SetThreshold(_energyMeasurementService.SetStandbyUnderloadThreshold, StandbyLimit));
        }

        #region Properties

        public uint OverloadLimit
        {
            get => _overloadLimit;
            set { _overloadLimit = value; OnPropertyChanged(nameof(OverloadLimit)); }
        }

        public uint InOperationLimit
        {
            get => _inOperationLimit;
            set { _inOperationLimit = value; OnPropertyChanged(nameof(InOperationLimit)); }
        }

        public uint UnderloadLimit
        {
            get => _underloadLimit;
            set { _underloadLimit = value; OnPropertyChanged(nameof(UnderloadLimit)); }
        }

        public uint StandbyLimit
        {
            get => _standbyLimit;
            set { _standbyLimit = value; OnPropertyChanged(nameof(StandbyLimit)); }
        }

        public int CurrentLoadPercentage
        {
            get => _currentLoadPercentage;
            private set { _currentLoadPercentage = value; OnPropertyChanged(nameof(CurrentLoadPercentage)); }
        }

        public string ChosenOptionText
        {
            get => _chosenOptionText;
            private set { _chosenOptionText = value; OnPropertyChanged(nameof(ChosenOptionText)); }
        }

        public string PowerCurrentText
        {
            get => _powerCurrentText;
            private set { _powerCurrentText = value; OnPropertyChanged(nameof(PowerCurrentText)); }
        }

        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;
            private set { _isNotReadOnlyMode = value; OnPropertyChanged(nameof(IsNotReadOnlyMode)); }
        }

        #endregion

        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;
            // On a simulated device the commands stay disabled even in read-write mode, while
            // IsEnabled and IsNotReadOnlyMode still follow isEnabled.
            var canChange = isEnabled && !_energyMeasurementService.IsSimulatedDevice();
            ((DelegateBasedCommand)SetOverloadMaximumThresholdCommand).CanExecuteFlag = canChange;
            ((DelegateBasedCommand)SetInOperationOverloadThresholdCommand).CanExecuteFlag = canChange;
            ((DelegateBasedCommand)SetUnderloadInOperationThresholdCommand).CanExecuteFlag = canChange;
            ((DelegateBasedCommand)SetStandbyUnderloadThresholdCommand).CanExecuteFlag = canChange;
            IsNotReadOnlyMode = isEnabled;
        }

        public void Initialize()
        {
            var index = _energyOutputs.SelectedEnergyItem.Index;
            var measurement = _energyMeasurementService.GetChannelEnergyMeasurementParameters(index);
            var template = _energyMeasurementTemplateService.GetEnergyMeasurementTemplateChannelParameters();

            MonitoringOption option;
            bool isEnabled;
            // This one flag decides the source for all four settings together: either the output's
            // own parameters or the shared template.
            if (measurement.UseLoadMonitoringTemplate)
            {
                option = template.MonitoringOption;
                _measurementUnit = template.MeasurementUnit;
                isEnabled = template.IsMonitorLoadStatusFunctionEnabled;
                _isChangeThresholdMirerenActive = template.IsChangeThresholdMirerenActive;
            }
            else
            {
                option = measurement.MonitoringOption;
                _measurementUnit = measurement.MeasurementUnit;
                isEnabled = measurement.IsMonitorLoadStatusFunctionEnabled;
                _isChangeThresholdMirerenActive = measurement.IsChangeThresholdMirerenActive;
            }

            // The view shows only when the function is enabled and the option is not Disabled.
            // When it is collapsed, the texts and thresholds are not read and keep their earlier
            // values.
            Visibility = isEnabled && option != MonitoringOption.Disabled ? Visibility.Visible : Visibility.Collapsed;
            if (Visibility == Visibility.Collapsed)
                return;

            // The option's enum name is used as the key into the localized messages.
            ChosenOptionText = LocalizableStrings.Messages[option.ToString()].ToString();
            PowerCurrentText = _measurementUnit == LoadMonitoringMeasurementUnit.Power
                ? LocalizableStrings.Messages["PowerW"].ToString()
                : LocalizableStrings.Messages["CurrentmA"].ToString();

            _energyMeasurementService.GetMonitoringLoadStatusThresholds(index, data =>
            {
                // The answer needs at least 20 bytes: a four-byte header followed by four
                // four-byte thresholds at bytes 4 to 19.
                if (data == null || data.Length < 20)
                    return;
                // Each threshold is big-endian. Bytes 00 00 27 10 give 10000; with the Power unit
                // that becomes 10000 / 1000 = 10, and an integer division turns 10500 into 10 as
                // well.
                var limits = Enumerable.Range(0, 4).Select(i => BigEndian.Create(data[4 + i * 4], data[5 + i * 4], data[6 + i * 4], data[7 + i * 4]))
                    .Select(x => _measurementUnit == LoadMonitoringMeasurementUnit.Power ? x / 1000 : x)
                    .ToArray();
                // The device sends the thresholds in the order overload, in operation, underload,
                // standby.
                OverloadLimit = limits[0];
                InOperationLimit = limits[1];
                UnderloadLimit = limits[2];
                StandbyLimit = limits[3];
            });
        }

        /// <summary>
        /// Places the current load (the power in W, or the current in A shown in mA) among the
        /// thresholds: each range between two thresholds takes a quarter of the scale.
        /// </summary>
        public void UpdateCurrentLoadPercentage(double current, double power)
        {
            // A current in A is scaled to mA so it compares with the thresholds; 0.35 A becomes
            // 350.
            var load = _measurementUnit == LoadMonitoringMeasurementUnit.Power ? power : current * 1000;
            // The boundaries rise from 0 through standby, underload, in operation and overload. A
            // load at or above the overload threshold leaves the percentage at 100.
            var limits = new double[] { 0, StandbyLimit, UnderloadLimit, InOperationLimit, OverloadLimit };

            var percentage = 100;
            for (var range = 0; range < limits.Length - 1; range++)
            {
                if (load >= limits[range + 1])
                    continue;
                var width = limits[range + 1] - limits[range];
                // With boundaries 0, 10, 50, 200, 500 and a load of 125, the load falls in range 2
                // (50 to 200). That gives 2 × 25 + (75 / 150 × 25) = 50 + 12 = 62. A range of zero
                // width places the load at the start of the range.
                percentage = range * RangePercentage + (width > 0 ? (int)((load - limits[range]) / width * RangePercentage) : 0);
                break;
            }
            // The clamp keeps results inside 0 to 100, for example when the thresholds do not rise
            // in order.
            CurrentLoadPercentage = Math.Max(0, Math.Min(100, percentage));
        }

        private void SetThreshold(Action<byte, float, bool> setThreshold, uint limit)
        {
            // With the Power unit the limit is sent in W as it stands. Otherwise it is converted
            // from mA to A, so 350 becomes 0.35, and the last argument tells the service the value
            // is a current.
            if (_isChangeThresholdMirerenActive)
                setThreshold(_energyOutputs.SelectedEnergyItem.Index,
                    _measurementUnit == LoadMonitoringMeasurementUnit.Power ? limit : limit / 1000f,
                    _measurementUnit == LoadMonitoringMeasurementUnit.Current);

            if (!_isChangeThresholdMirerenActive)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }
    }
}
