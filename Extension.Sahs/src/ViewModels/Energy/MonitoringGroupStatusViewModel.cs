/*
 * Backs a WPF view that shows and edits the load-monitoring thresholds of the energy group
 * selected in EnergyGroups, and places live current or power readings on a four-band scale.
 * Initialize first calls InitializeMaximumThreshold, then reads the group's monitoring parameters
 * to choose the measurement unit, input ranges and editable bands, and requests the four stored
 * limits from IGroupMonitoringService through callbacks that decode them and end in UpdateLimits.
 * UpdateCurrentLoadPercentage then maps each reading onto those limits, producing a percentage, a
 * red or green brush and a maximum-limit status. The four Set...Threshold commands write edited
 * limits back to the device, and SetReadWriteMode gates them. The _firstInitialization flag lets
 * only the first handled reply seed the editable values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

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
    /// Caption, Visibility, IsEnabled and OnPropertyChanged are not declared here, so they come
    /// from ViewModelBase.
    /// </summary>
    public class MonitoringGroupStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Every read and write goes through this service and passes
        /// _energyGroups.SelectedEnergyItem.Index. The view model therefore acts on whichever group
        /// is selected at the moment of each call, not the group selected at construction.
        /// </summary>
        private readonly IGroupMonitoringService _groupMonitoringService;
        private readonly EnergyGroups _energyGroups;
        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Initialize sets this to true. It is cleared by the first reply handled in either
        /// InitializeMaximumThreshold's callback or UpdateLimits, and while it is true, device
        /// values are copied into the editable limits. Only one of those two paths sends requests
        /// per Initialize: the maximum-threshold request is made only when the option is
        /// MaximumThresholdMonitoring, and in that case Initialize returns before requesting the
        /// band limits.
        /// </summary>
        private bool _firstInitialization;
        /// <summary>
        /// Guards UpdateCurrentLoadPercentage against re-entry. It is set at the start of the
        /// method and cleared at the end.
        /// </summary>
        private bool _isCalculating;

        /// <summary>
        /// Holds the maximum threshold decoded in InitializeMaximumThreshold, in W or mA. It stays
        /// 0 until that callback runs, and every reading is compared against it to set
        /// MaximumLimitExcedded.
        /// </summary>
        private uint _currentMaximumLimit;

        /// <summary>
        /// Display text such as "1500W". This is an auto-property, so UpdateLimits raises its
        /// change notification explicitly. The uint field below holds the decoded device limit used
        /// as a band boundary in UpdateCurrentLoadPercentage.
        /// </summary>
        public string CurrentOverloadLimit { get; private set; }
        public uint _currentOverloadLimit;

        public string CurrentInOperationLimit { get; private set; }
        public uint _currentInOperationLimit;

        public string CurrentUnderloadLimit { get; private set; }
        public uint _currentUnderloadLimit;

        public string CurrentStandbyLimit { get; private set; }
        public uint _currentStandbyLimit;

        /// <summary>
        /// Position of the latest reading on the 0..100 scale, as computed by
        /// UpdateCurrentLoadPercentage.
        /// </summary>
        private int _currentLoadPercentage;
        private SolidColorBrush _currentStatusBrushColor;

        /// <summary>
        /// Share of the 0..100 scale given to each band, from standby at the bottom to overload at
        /// the top. Initialize sets each share to 25, which puts the band boundaries at 25, 50 and
        /// 75.
        /// </summary>
        private int _standbyPercentage;
        private int _underloadPercentage;
        private int _inOperationPercentage;
        private int _overloadPercentage;

        /// <summary>
        /// Marks which band counts as normal for the chosen monitoring option. A reading inside an
        /// enabled band turns the status brush green; otherwise it stays red.
        /// </summary>
        private bool _isEnabledOverloadPercentage;
        private bool _isEnabledInOperationPercentage;
        private bool _isEnabledUnderloadPercentage;
        private bool _isEnabledStandbyPercentage;

        /// <summary>
        /// Editable limits bound to the view and sent by the Set...Threshold commands. They are
        /// seeded once from the device values and are not overwritten by later reads.
        /// </summary>
        private uint _overloadLimit;
        private uint _inOperationLimit;
        private uint _underloadLimit;
        private uint _standbyLimit;
        private string _powerCurrentText;
        private string _chosenOptionText;

        /// <summary>
        /// Show or hide the controls for changing each limit. Initialize sets them according to the
        /// monitoring option.
        /// </summary>
        private Visibility _changeOverloadLimitVisibility;
        private Visibility _changeInOperationLimitVisibility;
        private Visibility _changeUnderloadLimitVisibility;
        private Visibility _changeStandbyLimitVisibility;

        private bool _isNotReadOnlyMode;
        /// <summary>
        /// Set to Failure when a reading exceeds _currentMaximumLimit, and to Success otherwise.
        /// </summary>
        private Status _maximumLimitExcedded;

        private string _chosenOption;

        private string _measurementUnit;
        private string _maximumLimit;
        /// <summary>
        /// Editable copy of the maximum threshold, seeded from the device on first initialization.
        /// </summary>
        private uint _changeLimit;
        private string _changeLimitUnit;

        /// <summary>
        /// The load-status section and the maximum-threshold section each have their own
        /// visibility. The whole view collapses only when both are collapsed.
        /// </summary>
        private Visibility _monitoringLoadStatusVisibility;
        private Visibility _maximumThresholdMonitoringVisibility;

        /// <summary>
        /// Input bounds for the four limit editors. Initialize sets them per measurement unit.
        /// </summary>
        private int _minimumOverloadLimit;
        private int _maximumOverloadLimit;

        private int _minimumInOperationLimit;
        private int _maximumInOperationLimit;

        private int _minimumUnderloadLimit;
        private int _maximumUnderloadLimit;

        private int _minimumStandbyLimit;
        private int _maximumStandbyLimit;

        /// <summary>
        /// Each command writes one limit to the device. Their CanExecuteFlag is set by
        /// SetReadWriteMode.
        /// </summary>
        public System.Windows.Input.ICommand SetOverloadMaximumThresholdCommand { get; }
        public System.Windows.Input.ICommand SetInOperationOverloadThresholdCommand { get; }
        public System.Windows.Input.ICommand SetUnderloadInOperationThresholdCommand { get; }
        public System.Windows.Input.ICommand SetStandbyUnderloadThresholdCommand { get; }

        public System.Windows.Input.ICommand CurrentLoadPercentageOnCommand { get; }
        public System.Windows.Input.ICommand CurrentLoadPercentageOffCommand { get; }

        /// <summary>
        /// Only the group-monitoring service is taken from parameterServices. The device argument
        /// is not stored.
        /// </summary>
        public MonitoringGroupStatusViewModel(SasDevice device, ISahParameterServices parameterServices, EnergyGroups energyGroups, IMessageBoxService messageBoxService)
        {
            _groupMonitoringService = parameterServices.GetService<IGroupMonitoringService>();
            _energyGroups = energyGroups;
            _messageBoxService = messageBoxService;

            Caption = LocalizableStrings.Messages["MonitoringGroupStatus"].ToString();
            SetOverloadMaximumThresholdCommand = new DelegateBasedCommand(SetOverloadMaximumThreshold);
            SetInOperationOverloadThresholdCommand = new DelegateBasedCommand(SetInOperationOverloadThreshold);
            SetUnderloadInOperationThresholdCommand = new DelegateBasedCommand(SetUnderloadInOperationThreshold);
            SetStandbyUnderloadThresholdCommand = new DelegateBasedCommand(SetStandbyUnderloadThreshold);
        }

        /// <summary>
        /// Enables or disables editing. On a simulated device the four write commands are always
        /// disabled, whatever isEnabled is. Otherwise they follow isEnabled, and IsNotReadOnlyMode
        /// mirrors the same flag for bindings.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;

            if (_groupMonitoringService.IsSimulatedDevice())
            {
                ((DelegateBasedCommand)SetOverloadMaximumThresholdCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)SetInOperationOverloadThresholdCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)SetUnderloadInOperationThresholdCommand).CanExecuteFlag = false;
                ((DelegateBasedCommand)SetStandbyUnderloadThresholdCommand).CanExecuteFlag = false;
            }
            else
            {
                ((DelegateBasedCommand)SetOverloadMaximumThresholdCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)SetInOperationOverloadThresholdCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)SetUnderloadInOperationThresholdCommand).CanExecuteFlag = IsEnabled;
                ((DelegateBasedCommand)SetStandbyUnderloadThresholdCommand).CanExecuteFlag = IsEnabled;
            }

            IsNotReadOnlyMode = IsEnabled;
        }

        public void Initialize()
        {
            // The view is made visible again on each call, so a collapse from an earlier
            // Initialize does not persist.
            Visibility = Visibility.Visible;
            _firstInitialization = true;
            InitializeMaximumThreshold();

            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);
            var option = channelGroupMonitoring.MonitoringOption;
            var measurementUnit = channelGroupMonitoring.MeasurementUnit;

            // Caption for the reading column. The Power unit selects the watt text; any other unit
            // selects the milliampere text.
            PowerCurrentText = measurementUnit == LoadMonitoringMeasurementUnit.Power
                ? LocalizableStrings.Messages["PowerW"].ToString()
                : LocalizableStrings.Messages["CurrentmA"].ToString();

            // The load-status section is shown only when the load-status function is enabled and
            // the option is neither Disabled nor MaximumThresholdMonitoring.
            // MaximumThresholdMonitoring has its own section, prepared by
            // InitializeMaximumThreshold.
            MonitoringLoadStatusVisibility = channelGroupMonitoring.IsMonitorLoadStatusFunctionEnabled &&
                    option != MonitoringOption.Disabled && option != MonitoringOption.MaximumThresholdMonitoring
                ? Visibility.Visible
                : Visibility.Collapsed;

            // With no load-status section, nothing more is initialized, and no band limits are
            // read. The view as a whole collapses only if the maximum-threshold section is also
            // hidden.
            if (MonitoringLoadStatusVisibility == Visibility.Collapsed)
            {
                if (MaximumThresholdMonitoringVisibility == Visibility.Collapsed) 
                    Visibility = Visibility.Collapsed;
                return;
            }

            // Input ranges depend on the unit: 10 to 55200 for power and 20 to 240000 otherwise.
            // All four limit editors share the same range.
            if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
            {
                MinimumOverloadLimit = 10;
                MinimumInOperationLimit = 10;
                MinimumUnderloadLimit = 10;
                MinimumStandbyLimit = 10;

                MaximumOverloadLimit = 55200;
                MaximumInOperationLimit = 55200;
                MaximumUnderloadLimit = 55200;
                MaximumStandbyLimit = 55200;
            }
            else
            {
                MinimumOverloadLimit = 20;
                MinimumInOperationLimit = 20;
                MinimumUnderloadLimit = 20;
                MinimumStandbyLimit = 20;

                MaximumOverloadLimit = 240000;
                MaximumInOperationLimit = 240000;
                MaximumUnderloadLimit = 240000;
                MaximumStandbyLimit = 240000;
            }

            // These checks are independent ifs, and each one sets the option text, the four editor
            // visibilities and the four band enable flags. An option that matches none of them
            // leaves the previous values in place.
            if (option == MonitoringOption.GeneralThresholdMonitoring)
            {
                ChosenOptionText = LocalizableStrings.Messages["GeneralThresholdMonitoring"].ToString();

                ChangeOverloadLimitVisibility = Visibility.Visible;
                ChangeInOperationLimitVisibility = Visibility.Visible;
                ChangeUnderloadLimitVisibility = Visibility.Visible;
                ChangeStandbyLimitVisibility = Visibility.Visible;

                IsEnabledOverloadPercentage = true;
                IsEnabledInOperationPercentage = true;
                IsEnabledUnderloadPercentage = true;
                IsEnabledStandbyPercentage = true;
            }

            if (option == MonitoringOption.MaximumThresholdMonitoring)
            {
                ChosenOptionText = LocalizableStrings.Messages["MaximumThresholdMonitoring"].ToString();

                ChangeOverloadLimitVisibility = Visibility.Visible;
                ChangeInOperationLimitVisibility = Visibility.Collapsed;
                ChangeUnderloadLimitVisibility = Visibility.Collapsed;
                ChangeStandbyLimitVisibility = Visibility.Collapsed;

                IsEnabledOverloadPercentage = true;
                IsEnabledInOperationPercentage = false;
                IsEnabledUnderloadPercentage = false;
                IsEnabledStandbyPercentage = false;
            }

            // Under OperationMonitoring, the in-operation and underload editors are shown, but
            // only the in-operation band counts as green.
            if (option == MonitoringOption.OperationMonitoring)
            {
                ChosenOptionText = LocalizableStrings.Messages["OperationMonitoring"].ToString();

                ChangeOverloadLimitVisibility = Visibility.Collapsed;
                ChangeInOperationLimitVisibility = Visibility.Visible;
                ChangeUnderloadLimitVisibility = Visibility.Visible;
                ChangeStandbyLimitVisibility = Visibility.Collapsed;

                IsEnabledOverloadPercentage = false;
                IsEnabledInOperationPercentage = true;
                IsEnabledUnderloadPercentage = false;
                IsEnabledStandbyPercentage = false;
            }

            if (option == MonitoringOption.StandbyMonitoring)
            {
                ChosenOptionText = LocalizableStrings.Messages["StandbyMonitoring"].ToString();

                ChangeOverloadLimitVisibility = Visibility.Collapsed;
                ChangeInOperationLimitVisibility = Visibility.Collapsed;
                ChangeUnderloadLimitVisibility = Visibility.Collapsed;
                ChangeStandbyLimitVisibility = Visibility.Visible;

                IsEnabledOverloadPercentage = false;
                IsEnabledInOperationPercentage = false;
                IsEnabledUnderloadPercentage = false;
                IsEnabledStandbyPercentage = true;
            }

            // Under OnOffStatusMonitoring, no editor is shown and no band is enabled, so every
            // reading is drawn red.
            if (option == MonitoringOption.OnOffStatusMonitoring)
            {
                ChosenOptionText = LocalizableStrings.Messages["OnOffStatusMonitoring"].ToString();

                ChangeOverloadLimitVisibility = Visibility.Collapsed;
                ChangeInOperationLimitVisibility = Visibility.Collapsed;
                ChangeUnderloadLimitVisibility = Visibility.Collapsed;
                ChangeStandbyLimitVisibility = Visibility.Collapsed;

                IsEnabledOverloadPercentage = false;
                IsEnabledInOperationPercentage = false;
                IsEnabledUnderloadPercentage = false;
                IsEnabledStandbyPercentage = false;
            }

            // The scale is split evenly: each band covers 25 points of the 0..100 range.
            StandbyPercentage = 25;
            UnderloadPercentage = 25;
            InOperationPercentage = 25;
            OverloadPercentage = 25;

            // Two read strategies are used. Without short frames, one request returns all four
            // limits. With short frames, each limit is requested separately.
            if (!_groupMonitoringService.IsShortFrames())
            {
                // The reply carries a 4-byte prefix, which is skipped, followed by four 4-byte
                // values decoded with BigEndian.Create in the order overload, in-operation,
                // underload, standby. The reply must therefore hold at least 20 bytes, or indexing
                // past the end throws.
                _groupMonitoringService.GetMonitoringLoadStatusThresholds(_energyGroups.SelectedEnergyItem.Index, data =>
                    {
                        // Each Skip(4).ToArray() drops bytes already consumed, so data[0] to
                        // data[3] always address the next value.
                        data = data.Skip(4).ToArray();
                        _currentOverloadLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                        data = data.Skip(4).ToArray();
                        _currentInOperationLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                        data = data.Skip(4).ToArray();
                        _currentUnderloadLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                        data = data.Skip(4).ToArray();
                        _currentStandbyLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                        // Power values are divided by 1000 with integer division, so a raw 1500999
                        // becomes 1500 and is shown as W. Other units are kept as read and shown
                        // as mA.
                        if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
                        {
                            _currentOverloadLimit /= 1000;
                            _currentInOperationLimit /= 1000;
                            _currentUnderloadLimit /= 1000;
                            _currentStandbyLimit /= 1000;
                        }

                        // Refreshes the display strings and, on first initialization, seeds the
                        // editable limits.
                        UpdateLimits();
                    });
            }
            else
            {
                // Each separate reply has the same 4-byte prefix followed by one 4-byte value.
                _groupMonitoringService.GetCurrentOverloadLimit(_energyGroups.SelectedEnergyItem.Index, data =>
                {
                    data = data.Skip(4).ToArray();
                    _currentOverloadLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                    if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
                    {
                        _currentOverloadLimit /= 1000;
                    }
                });

                _groupMonitoringService.GetCurrentInOperationLimit(_energyGroups.SelectedEnergyItem.Index, data =>
                {
                    data = data.Skip(4).ToArray();
                    _currentInOperationLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                    if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
                    {
                        _currentInOperationLimit /= 1000;
                    }
                });

                _groupMonitoringService.GetCurrentUnderloadLimit(_energyGroups.SelectedEnergyItem.Index, data =>
                {
                    data = data.Skip(4).ToArray();
                    _currentUnderloadLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                    if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
                    {
                        _currentUnderloadLimit /= 1000;
                    }
                });

                _groupMonitoringService.GetCurrentStandbyLimit(_energyGroups.SelectedEnergyItem.Index, data =>
                {
                    data = data.Skip(4).ToArray();
                    _currentStandbyLimit = BigEndian.Create(data[0], data[1], data[2], data[3]);

                    if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
                    {
                        _currentStandbyLimit /= 1000;
                    }

                    // Only the standby callback calls UpdateLimits, so the displayed texts and the
                    // seeded editable limits are refreshed when that reply is handled.
                    UpdateLimits();
                });
            }
        }

        /// <summary>
        /// Prepares the maximum-threshold section. It is shown only when load-status monitoring is
        /// enabled with the MaximumThresholdMonitoring option; the overload limit read from the
        /// device then serves as the maximum.
        /// </summary>
        public void InitializeMaximumThreshold()
        {
            var channelGroupMonitoring =
                _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);

            MaximumThresholdMonitoringVisibility =
                channelGroupMonitoring.IsMonitorLoadStatusFunctionEnabled &&
                channelGroupMonitoring.MonitoringOption == MonitoringOption.MaximumThresholdMonitoring
                    ? Visibility.Visible
                    : Visibility.Collapsed;

            if (MaximumThresholdMonitoringVisibility == Visibility.Collapsed) return;

            ChosenOption = LocalizableStrings.Messages["MaximumThresholdMonitoring"].ToString();

            var measurementUnit = channelGroupMonitoring.MeasurementUnit;

            MeasurementUnit = measurementUnit == LoadMonitoringMeasurementUnit.Power
                ? LocalizableStrings.Messages["PowerW"].ToString()
                : LocalizableStrings.Messages["CurrentmA"].ToString();

            // ChangeLimitUnit is set before the request because the callback formats MaximumLimit
            // with it.
            ChangeLimitUnit = measurementUnit == LoadMonitoringMeasurementUnit.Power
                ? "W"
                : "mA";

            _groupMonitoringService.GetCurrentOverloadLimit(_energyGroups.SelectedEnergyItem.Index, data =>
            {
                // The reply has the same layout as the separate overload read: a 4-byte prefix,
                // then one 4-byte value.
                data = data.Skip(4).ToArray();
                var current = BigEndian.Create(data[0], data[1], data[2], data[3]);

                // For power, a raw 2300000 becomes 2300, and MaximumLimit reads "2300W". For
                // current, a raw 2300 stays 2300 and reads "2300mA".
                if (measurementUnit == LoadMonitoringMeasurementUnit.Power) 
                    current /= 1000;

                _currentMaximumLimit = current;
                MaximumLimit = $"{current}{ChangeLimitUnit}";

                // Only the first reply after Initialize seeds the editable values, so a user's
                // edit survives later refreshes.
                if (_firstInitialization)
                {
                    ChangeLimit = current;
                    OverloadLimit = current;
                    _firstInitialization = false;
                }
            });
        }

        /// <summary>
        /// Maps a reading onto the four bands bounded by the standby, underload, in-operation and
        /// overload limits. Below standby, the reading scales linearly over 0..25. In each later
        /// band it adds the lower bands' shares plus a linear fraction of its own share, and at or
        /// above overload the result is 100. Example with power and limits 100, 500, 1000, 2000: a
        /// reading of 750 lies in the in-operation band, giving 25 + 25 + (int)(250 / 500 * 25) =
        /// 62.
        /// </summary>
        public void UpdateCurrentLoadPercentage(double current, double power)
        {
            // A call made while an earlier one is still running, for example from a handler of a
            // change notification raised below, returns without doing anything.
            if (_isCalculating) return;
            _isCalculating = true;

            // Red is the default; a band sets green only when the reading lies inside that band
            // and the band is enabled.
            CurrentStatusBrushColor = Brushes.Red;
            // The parameters are fetched on every call, so the unit branch follows the group's
            // current setting.
            var channelGroupMonitoring =
                        _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem
                            .Index);

            var measurementUnit = channelGroupMonitoring.MeasurementUnit;
            if (measurementUnit == LoadMonitoringMeasurementUnit.Power)
            {
                // Example with standby at 100 and a power of 40: (int)(40 / 100 * 25) = 10.
                if (power < _currentStandbyLimit)
                {
                    CurrentLoadPercentage = (int)((power/_currentStandbyLimit) * StandbyPercentage);
                    if (IsEnabledStandbyPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (power >= _currentStandbyLimit && power < _currentUnderloadLimit)
                {
                    // Example with limits 100 and 500 and a power of 300: 25 + (int)(200 / 400 *
                    // 25) = 37.
                    CurrentLoadPercentage = StandbyPercentage + (int)(((power - _currentStandbyLimit)/(_currentUnderloadLimit - _currentStandbyLimit)) * UnderloadPercentage);
                    if (IsEnabledUnderloadPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (power >= _currentUnderloadLimit && power < _currentInOperationLimit)
                {
                    CurrentLoadPercentage = StandbyPercentage + UnderloadPercentage + (int)(((power - _currentUnderloadLimit) / (_currentInOperationLimit - _currentUnderloadLimit)) * InOperationPercentage);
                    if (IsEnabledInOperationPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (power >= _currentInOperationLimit && power < _currentOverloadLimit)
                {
                    CurrentLoadPercentage = StandbyPercentage + UnderloadPercentage + InOperationPercentage + (int)(((power - _currentInOperationLimit) / (_currentOverloadLimit - _currentInOperationLimit)) * OverloadPercentage);
                    if (IsEnabledOverloadPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                // A reading at or above the overload limit always yields 100 and red, whichever
                // bands are enabled.
                if (power >= _currentOverloadLimit)
                {
                    CurrentLoadPercentage = 100;
                    CurrentStatusBrushColor = Brushes.Red;
                }

                // This comparison is independent of the bands and uses the maximum threshold read
                // in InitializeMaximumThreshold.
                if (power > _currentMaximumLimit)
                    MaximumLimitExcedded = Status.Failure;
                else
                    MaximumLimitExcedded = Status.Success;

                // When the reading lies outside the enabled band, the value is moved 2 points down
                // if the reading is below that band, and 2 points up if it is above. Example under
                // OperationMonitoring with limits 100, 500, 1000, 2000: a power of 300 gives 37 in
                // red, and since 300 is below the underload limit, the result becomes 35. These
                // shifts can take the value to -2 or 102.
                if (CurrentStatusBrushColor == Brushes.Red)
                {
                    if (IsEnabledStandbyPercentage && power > _currentStandbyLimit)
                    {
                        CurrentLoadPercentage += 2;
                    }

                    if (IsEnabledUnderloadPercentage)
                    {
                        if (power < _currentStandbyLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }

                        if (power >= _currentUnderloadLimit)
                        {
                            CurrentLoadPercentage += 2;
                        }
                    }

                    if (IsEnabledInOperationPercentage)
                    {
                        if (power < _currentUnderloadLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }

                        if (power >= _currentInOperationLimit)
                        {
                            CurrentLoadPercentage += 2;
                        }
                    }

                    if (IsEnabledOverloadPercentage)
                    {
                        if (power < _currentInOperationLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }
                    }
                }
            }
            else
            {
                // Current readings are multiplied by 1000 so they match limits held in mA; for
                // example, 0.35 becomes 350. Power readings are compared without scaling.
                current *= 1000;
                // The bands and percentages follow the same rules as the power branch, applied to
                // the scaled current.
                if (current < _currentStandbyLimit)
                {
                    CurrentLoadPercentage = (int)((current / _currentStandbyLimit) * StandbyPercentage);
                    if (IsEnabledStandbyPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (current >= _currentStandbyLimit && current < _currentUnderloadLimit)
                {
                    CurrentLoadPercentage = StandbyPercentage + (int)(((current - _currentStandbyLimit) / (_currentUnderloadLimit - _currentStandbyLimit)) * UnderloadPercentage);
                    if (IsEnabledUnderloadPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (current >= _currentUnderloadLimit && current < _currentInOperationLimit)
                {
                    CurrentLoadPercentage = StandbyPercentage + UnderloadPercentage + (int)(((current - _currentUnderloadLimit) / (_currentInOperationLimit - _currentUnderloadLimit)) * InOperationPercentage);
                    if (IsEnabledInOperationPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (current >= _currentInOperationLimit && current < _currentOverloadLimit)
                {
                    CurrentLoadPercentage = StandbyPercentage + UnderloadPercentage + InOperationPercentage + (int)(((current - _currentInOperationLimit) / (_currentOverloadLimit - _currentInOperationLimit)) * OverloadPercentage);
                    if (IsEnabledOverloadPercentage) CurrentStatusBrushColor = Brushes.Green;
                }

                if (current >= _currentOverloadLimit)
                {
                    CurrentLoadPercentage = 100;
                    CurrentStatusBrushColor = Brushes.Red;
                }

                if (current > _currentMaximumLimit)
                    MaximumLimitExcedded = Status.Failure;
                else
                    MaximumLimitExcedded = Status.Success;

                // This applies the same 2-point shift away from the enabled band as the power
                // branch.
                if (CurrentStatusBrushColor == Brushes.Red)
                {
                    if (IsEnabledStandbyPercentage && current > _currentStandbyLimit)
                    {
                        CurrentLoadPercentage += 2;
                    }

                    if (IsEnabledUnderloadPercentage)
                    {
                        if (current < _currentStandbyLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }

                        if (current >= _currentUnderloadLimit)
                        {
                            CurrentLoadPercentage += 2;
                        }
                    }

                    if (IsEnabledInOperationPercentage)
                    {
                        if (current < _currentUnderloadLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }

                        if (current >= _currentInOperationLimit)
                        {
                            CurrentLoadPercentage += 2;
                        }
                    }

                    if (IsEnabledOverloadPercentage)
                    {
                        if (current < _currentInOperationLimit)
                        {
                            CurrentLoadPercentage -= 2;
                        }
                    }
                }
            }

            // Clearing the guard allows the next reading to be processed.
            _isCalculating = false;
        }

        /// <summary>
        /// Writes the edited overload limit only when the group's IsChangeThresholdMirerenActive
        /// flag is set. Otherwise it shows an information message instead.
        /// </summary>
        private void SetOverloadMaximumThreshold()
        {
            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);

            if (channelGroupMonitoring.IsChangeThresholdMirerenActive)
            _groupMonitoringService.SetOverloadMaximumThreshold(
                   _energyGroups.SelectedEnergyItem.Index,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Power ? OverloadLimit : OverloadLimit / 1000f,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Current);

            ShowMessageBox(channelGroupMonitoring.IsChangeThresholdMirerenActive);
        }

        private void SetInOperationOverloadThreshold()
        {
            // This follows the same pattern as SetOverloadMaximumThreshold, but sends
            // InOperationLimit.
            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);

            if (channelGroupMonitoring.IsChangeThresholdMirerenActive)
                _groupMonitoringService.SetInOperationOverloadThreshold(
                   _energyGroups.SelectedEnergyItem.Index,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Power ? InOperationLimit : InOperationLimit / 1000f,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Current);

            ShowMessageBox(channelGroupMonitoring.IsChangeThresholdMirerenActive);
        }

        private void SetUnderloadInOperationThreshold()
        {
            // This follows the same pattern as SetOverloadMaximumThreshold, but sends
            // UnderloadLimit.
            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);

            if (channelGroupMonitoring.IsChangeThresholdMirerenActive)
                _groupMonitoringService.SetUnderloadInOperationThreshold(
                   _energyGroups.SelectedEnergyItem.Index,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Power ? UnderloadLimit : UnderloadLimit / 1000f,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Current);

            ShowMessageBox(channelGroupMonitoring.IsChangeThresholdMirerenActive);
        }

        private void SetStandbyUnderloadThreshold()
        {
            // This follows the same pattern as SetOverloadMaximumThreshold, but sends
            // StandbyLimit.
            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);

            if (channelGroupMonitoring.IsChangeThresholdMirerenActive)
                _groupMonitoringService.SetStandbyUnderloadThreshold(
                   _energyGroups.SelectedEnergyItem.Index,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Power ? StandbyLimit : StandbyLimit / 1000f,
                   channelGroupMonitoring.MeasurementUnit == LoadMonitoringMeasurementUnit.Current);

            ShowMessageBox(channelGroupMonitoring.IsChangeThresholdMirerenActive);
        }

        /// <summary>
        /// The message appears only when the flag is false, meaning no value was written.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled) _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        /// <summary>
        /// Formats the four decoded limits for display with a unit suffix: "mA" for Current, "W"
        /// for any other unit. On first initialization it also copies them into the editable
        /// limits.
        /// </summary>
        private void UpdateLimits()
        {
            var channelGroupMonitoring = _groupMonitoringService.GetChannelGroupMonitoringParameters(_energyGroups.SelectedEnergyItem.Index);
            var measurementUnit = channelGroupMonitoring.MeasurementUnit;
            var measurementUnitDescription = measurementUnit == LoadMonitoringMeasurementUnit.Current ? "mA" : "W";

            CurrentOverloadLimit = $"{_currentOverloadLimit}{measurementUnitDescription}";
            OnPropertyChanged("CurrentOverloadLimit");

            CurrentInOperationLimit = $"{_currentInOperationLimit}{measurementUnitDescription}";
            OnPropertyChanged("CurrentInOperationLimit");

            CurrentUnderloadLimit = $"{_currentUnderloadLimit}{measurementUnitDescription}";
            OnPropertyChanged("CurrentUnderloadLimit");

            CurrentStandbyLimit = $"{_currentStandbyLimit}{measurementUnitDescription}";
            OnPropertyChanged("CurrentStandbyLimit");

            // Later calls only refresh the display text, which keeps edits the user has not yet
            // sent.
            if (_firstInitialization)
            {
                OverloadLimit = _currentOverloadLimit;
                InOperationLimit = _currentInOperationLimit;
                UnderloadLimit = _currentUnderloadLimit;
                StandbyLimit = _currentStandbyLimit;

                _firstInitialization = false;
            }
        }

        /// <summary>
        /// A notification is raised on every assignment, including the intermediate value set
        /// before the 2-point shift in UpdateCurrentLoadPercentage.
        /// </summary>
        public int CurrentLoadPercentage
        {
            get => _currentLoadPercentage;
            set
            {
                _currentLoadPercentage = value;
                OnPropertyChanged("CurrentLoadPercentage");
            }
        }

        /// <summary>
        /// Set to Brushes.Red or Brushes.Green in UpdateCurrentLoadPercentage, which compares it by
        /// reference against Brushes.Red.
        /// </summary>
        public SolidColorBrush CurrentStatusBrushColor
        {
            get => _currentStatusBrushColor;
            set
            {
                _currentStatusBrushColor = value;
                OnPropertyChanged("CurrentStatusBrushColor");
            }
        }

        public int StandbyPercentage
        {
            get => _standbyPercentage;
            set
            {
                _standbyPercentage = value;
                OnPropertyChanged("StandbyPercentage");
            }
        }

        public int UnderloadPercentage
        {
            get => _underloadPercentage;
            private set
            {
                _underloadPercentage = value;
                OnPropertyChanged("UnderloadPercentage");
            }
        }

        public int InOperationPercentage
        {
            get => _inOperationPercentage;
            private set
            {
                _inOperationPercentage = value;
                OnPropertyChanged("InOperationPercentage");
            }
        }

        public int OverloadPercentage
        {
            get => _overloadPercentage;
            private set
            {
                _overloadPercentage = value;
                OnPropertyChanged("OverloadPercentage");
            }
        }

        public bool IsEnabledOverloadPercentage
        {
            get => _isEnabledOverloadPercentage;
            private set
            {
                _isEnabledOverloadPercentage = value;
                OnPropertyChanged("IsEnabledOverloadPercentage");
            }
        }

        public bool IsEnabledInOperationPercentage
        {
            get => _isEnabledInOperationPercentage;
            private set
            {
                _isEnabledInOperationPercentage = value;
                OnPropertyChanged("IsEnabledInOperationPercentage");
            }
        }

        public bool IsEnabledUnderloadPercentage
        {
            get => _isEnabledUnderloadPercentage;
            private set
            {
                _isEnabledUnderloadPercentage = value;
                OnPropertyChanged("IsEnabledUnderloadPercentage");
            }
        }

        public bool IsEnabledStandbyPercentage
        {
            get => _isEnabledStandbyPercentage;
            private set
            {
                _isEnabledStandbyPercentage = value;
                OnPropertyChanged("IsEnabledStandbyPercentage");
            }
        }

        /// <summary>
        /// Has a public setter for binding. SetOverloadMaximumThreshold sends this value, and
        /// InitializeMaximumThreshold seeds it from the device as well.
        /// </summary>
        public uint OverloadLimit
        {
            get => _overloadLimit;
            set
            {
                _overloadLimit = value;
                OnPropertyChanged("OverloadLimit");
            }
        }

        public uint InOperationLimit
        {
            get => _inOperationLimit;
            set
            {
                _inOperationLimit = value;
                OnPropertyChanged("InOperationLimit");
            }
        }

        public uint UnderloadLimit
        {
            get => _underloadLimit;
            set
            {
                _underloadLimit = value;
                OnPropertyChanged("UnderloadLimit");
            }
        }

        public uint StandbyLimit
        {
            get => _standbyLimit;
            set
            {
                _standbyLimit = value;
                OnPropertyChanged("StandbyLimit");
            }
        }

        public string PowerCurrentText
        {
            get => _powerCurrentText;
            set
            {
                _powerCurrentText = value;
                OnPropertyChanged("PowerCurrentText");
            }
        }

        public string ChosenOptionText
        {
            get => _chosenOptionText;
            set
            {
                _chosenOptionText = value;
                OnPropertyChanged("ChosenOptionText");
            }
        }

        public Visibility ChangeOverloadLimitVisibility
        {
            get => _changeOverloadLimitVisibility;
            set
            {
                _changeOverloadLimitVisibility = value;
                OnPropertyChanged("ChangeOverloadLimitVisibility");
            }
        }

        public Visibility ChangeInOperationLimitVisibility
        {
            get => _changeInOperationLimitVisibility;
            set
            {
                _changeInOperationLimitVisibility = value;
                OnPropertyChanged("ChangeInOperationLimitVisibility");
            }
        }

        public Visibility ChangeUnderloadLimitVisibility
        {
            get => _changeUnderloadLimitVisibility;
            set
            {
                _changeUnderloadLimitVisibility = value;
                OnPropertyChanged("ChangeUnderloadLimitVisibility");
            }
        }

        public Visibility ChangeStandbyLimitVisibility
        {
            get => _changeStandbyLimitVisibility;
            set
            {
                _changeStandbyLimitVisibility = value;
                OnPropertyChanged("ChangeStandbyLimitVisibility");
            }
        }

        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;
            set
            {
                _isNotReadOnlyMode = value;
                OnPropertyChanged("IsNotReadOnlyMode");
            }
        }

        /// <summary>
        /// Failure means the latest reading was above _currentMaximumLimit.
        /// </summary>
        public Status MaximumLimitExcedded
        {
            get => _maximumLimitExcedded;
            private set
            {
                _maximumLimitExcedded = value;
                OnPropertyChanged("MaximumLimitExcedded");
            }
        }

        public string ChosenOption
        {
            get => _chosenOption;
            private set
            {
                _chosenOption = value;
                OnPropertyChanged("ChosenOption");
            }
        }

        public string MeasurementUnit
        {
            get => _measurementUnit;
            private set
            {
                _measurementUnit = value;
                OnPropertyChanged("MeasurementUnit");
            }
        }

        public string MaximumLimit
        {
            get => _maximumLimit;
            private set
            {
                _maximumLimit = value;
                OnPropertyChanged("MaximumLimit");
            }
        }

        /// <summary>
        /// Seeded once from the maximum threshold in InitializeMaximumThreshold. It has a private
        /// setter, so only this class changes it.
        /// </summary>
        public uint ChangeLimit
        {
            get => _changeLimit;
            private set
            {
                _changeLimit = value;
                OnPropertyChanged("ChangeLimit");
            }
        }

        public string ChangeLimitUnit
        {
            get => _changeLimitUnit;
            private set
            {
                _changeLimitUnit = value;
                OnPropertyChanged("ChangeLimitUnit");
            }
        }

        /// <summary>
        /// Visible only when load-status monitoring is enabled with an option other than Disabled
        /// and MaximumThresholdMonitoring.
        /// </summary>
        public Visibility MonitoringLoadStatusVisibility
        {
            get => _monitoringLoadStatusVisibility;
            set
            {
                _monitoringLoadStatusVisibility = value;
                OnPropertyChanged("MonitoringLoadStatusVisibility");
            }
        }

        public Visibility MaximumThresholdMonitoringVisibility
        {
            get => _maximumThresholdMonitoringVisibility;
            set
            {
                _maximumThresholdMonitoringVisibility = value;
                OnPropertyChanged("MaximumThresholdMonitoringVisibility");
            }
        }

        /// <summary>
        /// The Minimum and Maximum limit bounds are assigned only on Initialize's load-status path,
        /// so they keep earlier values when that section is hidden.
        /// </summary>
        public int MinimumOverloadLimit
        {
            get => _minimumOverloadLimit;
            set
            {
                _minimumOverloadLimit = value;
                OnPropertyChanged("MinimumOverloadLimit");
            }
        }

        public int MaximumOverloadLimit
        {
            get => _maximumOverloadLimit;
            set
            {
                _maximumOverloadLimit = value;
                OnPropertyChanged("MaximumOverloadLimit");
            }
        }

        public int MinimumInOperationLimit
        {
            get => _minimumInOperationLimit;
            set
            {
                _minimumInOperationLimit = value;
                OnPropertyChanged("MinimumInOperationLimit");
            }
        }

        public int MaximumInOperationLimit
        {
            get => _maximumInOperationLimit;
            set
            {
                _maximumInOperationLimit = value;
                OnPropertyChanged("MaximumInOperationLimit");
            }
        }

        public int MinimumUnderloadLimit
        {
            get => _minimumUnderloadLimit;
            set
            {
                _minimumUnderloadLimit = value;
                OnPropertyChanged("MinimumUnderloadLimit");
            }
        }

        public int MaximumUnderloadLimit
        {
            get => _maximumUnderloadLimit;
            set
            {
                _maximumUnderloadLimit = value;
                OnPropertyChanged("MaximumUnderloadLimit");
            }
        }

        public int MinimumStandbyLimit
        {
            get => _minimumStandbyLimit;
            set
            {
                _minimumStandbyLimit = value;
                OnPropertyChanged("MinimumStandbyLimit");
            }
        }

        public int MaximumStandbyLimit
        {
            get => _maximumStandbyLimit;
            set
            {
                _maximumStandbyLimit = value;
                OnPropertyChanged("MaximumStandbyLimit");
            }
        }
    }
}
