/*
 * Drives one shutter channel and converts values for its view. The constructor stores the services
 * and the channel index, then reads the channel's configuration and current status, then builds
 * commands that forward to the shutter service. Each command shows an information message when the
 * service returns false. SetReadWriteMode switches every command and the editability flag
 * together. Status values arrive through service callbacks and are written to notifying
 * properties, so bound controls update when a callback runs. A separate converter turns a raw
 * value into a whole-number percentage of a range given as the converter parameter.
 */
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Model.Shutter;
using Extension.Elvotix.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows;

namespace Extension.Elvotix.ViewModels.Shutter
{
    /// <summary>
    /// Each property setter stores its value and raises a change notification without comparing it
    /// to the old value, so every assignment notifies the view, even a repeated one.
    /// </summary>
    public class ControlViewModel : ViewModelBase
    {
        public ICommand MoveUp { get; }

        public ICommand MoveDown { get; }

        public ICommand StepUp { get; }

        public ICommand StepDown { get; }

        public ICommand Stop { get; }

        public ICommand MoveToHeightPosition { get; }

        public ICommand MoveToSlatPosition { get; }

        public ICommand TriggerReferenceTravel { get; }

        public ICommand ToggleLimitedTravelRange { get; }

        private readonly IShutterService _shutterService;

        private readonly IShutterTemplateService _shutterTemplateService;

        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Every service call in SetControl uses this value, and the command lambdas capture the
        /// same constructor argument.
        /// </summary>
        private readonly ushort _channelIndex;

        /// <summary>
        /// Read once in SetControl and never refreshed. It is passed to Stop, StepUp and StepDown
        /// and used to render the slat position.
        /// </summary>
        private OperatingMode _operatingMode;

        private int _positionHeight;

        private int _positionSlat;

        private string _positionHeightRendered;

        private string _positionSlatRendered;

        private Status _positionValid;

        private Status _slatValid;

        private Status _limitedTravelRange;

        private Status _upperPosition;

        private Status _lowerPosition;

        private bool _isLimitedTravelRangeEnabled;

        private string _triggerReferenceMovementText;

        private string _toggleTravelRangeButtonText;

        private Visibility _slatsOperationsVisibility;

        private bool _slatsAvailable;

        private ushort _slatTurnTime;

        private byte _slatSteps;

        private ushort _totalTravelTimeDown;

        private ushort _totalTravelTimeUp;

        /// <summary>
        /// Cast to byte when MoveToHeightPosition runs. In an unchecked context, values outside
        /// 0–255 wrap, so 300 becomes 44.
        /// </summary>
        private int _desiredPositionHeight;

        /// <summary>
        /// Cast to byte in the same way when MoveToSlatPosition runs.
        /// </summary>
        private int _desiredPositionSlat;

        private bool _isNotReadOnlyMode;

        internal ControlViewModel(ShadingOutputTab shadingOutputTab, ushort channelIndex,
            IShutterService shutterService,
            IShutterTemplateService shutterTemplateService,
            IMessageBoxService messageBoxService)
        {
            // The services and channel index must be assigned before SetControl, because
            // SetControl calls both services with _channelIndex.
            _shutterService = shutterService;

            _shutterTemplateService = shutterTemplateService;

            _messageBoxService = messageBoxService;

            _channelIndex = channelIndex;

            // Runs before any command exists. Configuration and status requests are therefore
            // issued even if the commands are never used.
            SetControl();

            // Every command follows the same pattern: call the service for this channel and pass
            // its boolean result to ShowMessageBox, which stays silent on true.
            MoveUp = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .MoveUp(channelIndex);

                ShowMessageBox(isEnabled);
            });

            MoveDown = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .MoveDown(channelIndex);

                ShowMessageBox(isEnabled);
            });

            // Sends nothing when the shading output tab does not report the motor as moving. In
            // that case no message is shown either.
            Stop = new DelegateBasedCommand(() =>
            {
                if (shadingOutputTab.MotorInMotion == Status.Yes)
                {
                    var isEnabled = _shutterService
                        .Stop(channelIndex, _operatingMode);

                    ShowMessageBox(isEnabled);
                }
            });

            StepUp = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .StepUp(channelIndex, _operatingMode);

                ShowMessageBox(isEnabled);
            });

            StepDown = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .StepDown(channelIndex, _operatingMode);

                ShowMessageBox(isEnabled);
            });

            TriggerReferenceTravel = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .TriggerReferenceTravel(channelIndex);

                ShowMessageBox(isEnabled);
            });

            MoveToHeightPosition = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .MoveToHeightPosition(channelIndex, (Byte)DesiredPositionHeight);

                ShowMessageBox(isEnabled);
            });

            MoveToSlatPosition = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .MoveToSlatPosition(channelIndex, (Byte)DesiredPositionSlat);

                ShowMessageBox(isEnabled);
            });

            // Requests the opposite of the state the device last reported. Yes gives 0 > 0, which
            // is false, and No gives 1 > 0, which is true. Any value other than Yes therefore
            // requests limitation.
            ToggleLimitedTravelRange = new DelegateBasedCommand(() =>
            {
                var isEnabled = _shutterService
                    .LimitTravelRange(channelIndex,
                        (LimitedTravelRange == Status.Yes ? 0 : 1) > 0);

                ShowMessageBox(isEnabled);
            });
        }

        /// <summary>
        /// Writes the same flag to all nine commands' CanExecuteFlag and to IsNotReadOnlyMode.
        /// Every command is assumed to be a DelegateBasedCommand, which is true for each one the
        /// constructor creates.
        /// </summary>
        internal void SetReadWriteMode(bool isEnabled)
        {
            IsEnabled = isEnabled;

            ((DelegateBasedCommand)MoveUp).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)MoveDown).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)StepUp).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)StepDown).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)Stop).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)MoveToHeightPosition).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)MoveToSlatPosition).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)TriggerReferenceTravel).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ToggleLimitedTravelRange).CanExecuteFlag = IsEnabled;

            IsNotReadOnlyMode = IsEnabled;
        }

        /// <summary>
        /// Reads the channel parameters and template parameters once. It then picks each setting's
        /// source by the channel's template flags and registers three status callbacks.
        /// </summary>
        private void SetControl()
        {
            var shutterChannelParameters = _shutterService.GetShutterChannelParameters(_channelIndex);
            var shutterTemplateChannelParameters = _shutterTemplateService.GetShutterTemplateChannelParameters();

            _operatingMode = shutterChannelParameters.OperatingMode;

            // When the channel uses the blind shutter template, the drive range mode comes from
            // the template instead of the channel.
            var reduceDriveRangeMode = (shutterChannelParameters.UseBlindShutterTemplate) ?
                shutterTemplateChannelParameters.ReduceDriveRangeMode : shutterChannelParameters.ReduceDriveRangeMode;

            // Slats count as available only in BlindShutterWithSlatAdjustment mode. Otherwise the
            // slat controls are collapsed, so they take no layout space.
            SlatsAvailable = _operatingMode == OperatingMode.BlindShutterWithSlatAdjustment;

            SlatsOperationsVisibility = SlatsAvailable ?
                Visibility.Visible : Visibility.Collapsed;

            TriggerReferenceMovementText = LocalizableStrings.Messages["TriggerReferenceMovement"].ToString();

            // Both branches set IsLimitedTravelRangeEnabled the same way, because
            // reduceDriveRangeMode already reflects the template choice. Slat steps and turn time
            // follow the same UseBlindShutterTemplate flag.
            if (shutterChannelParameters.UseBlindShutterTemplate == false)
            {
                IsLimitedTravelRangeEnabled = reduceDriveRangeMode == ReduceDriveRangeMode.EnableLimitation;

                SlatSteps = shutterChannelParameters.SlatSteps;

                SlatTurnTime = shutterChannelParameters.TotalDurationOfSlatAdjustment;
            }
            else
            {
                IsLimitedTravelRangeEnabled = reduceDriveRangeMode == ReduceDriveRangeMode.EnableLimitation;

                SlatSteps = shutterTemplateChannelParameters.SlatSteps;

                SlatTurnTime = shutterTemplateChannelParameters.TotalDurationOfSlatAdjustment;
            }

            // Travel times follow a separate flag, UseDriveTemplate. A channel can therefore take
            // slat values from one source and travel times from the other.
            if (shutterChannelParameters.UseDriveTemplate == false)
            {
                TotalTravelTimeUp = shutterChannelParameters.TravelTimeUp;

                TotalTravelTimeDown = shutterChannelParameters.TravelTimeDown;
            }
            else
            {
                TotalTravelTimeUp = shutterTemplateChannelParameters.TravelTimeUp;

                TotalTravelTimeDown = shutterTemplateChannelParameters.TravelTimeDown;
            }

            // Only the last byte of the response is examined, tested at bit positions 0, 1 and 5.
            // SlatValid is left at its previous value when slats are unavailable.
            _shutterService.GetExposedInternalValues(_channelIndex, p =>
            {
                if (SlatsAvailable)
                {
                    SlatValid = p.Last().IsBitSet(0) ? Status.Yes : Status.No;
                }

                PositionValid = p.Last().IsBitSet(1) ? Status.Yes : Status.No;

                LimitedTravelRange = p.Last().IsBitSet(5) ? Status.Yes : Status.No;

                // The label is Activate while the range is not limited and Deactivate otherwise,
                // which matches the direction the toggle command requests.
                ToggleTravelRangeButtonText = 
                    (LimitedTravelRange == Status.No) ? 
                        LocalizableStrings.Messages["Activate"].ToString() : 
                        LocalizableStrings.Messages["Deactivate"].ToString();
            });

            // Combines the last two response bytes, second-to-last first, into one value. The
            // response must hold at least two bytes, or the index p.Count() - 2 is out of range.
            _shutterService.GetSlatPosition(_channelIndex, p =>
            {
                PositionSlatRendered = DataRenderers.RenderSlatPosition(_operatingMode,
                    BigEndian.Create(p[p.Count() - 2], p.Last()));
            });

            // The same two-byte value is built three times, once each for the rendered height and
            // the lower and upper end-position statuses.
            _shutterService.GetBlindPosition(_channelIndex, p =>
            {
                PositionHeightRendered = DataRenderers.RenderHeightPosition(BigEndian.Create(p[p.Count() - 2], p.Last()));

                LowerPosition = DataRenderers.ConvertToLowerPositionStatus(BigEndian.Create(p[p.Count() - 2], p.Last()));

                UpperPosition = DataRenderers.ConvertToUpperPositionStatus(BigEndian.Create(p[p.Count() - 2], p.Last()));
            });
        }

        /// <summary>
        /// False shows the localized NotEnabledInEts information message with an empty caption.
        /// True does nothing.
        /// </summary>
        private void ShowMessageBox(bool isEnabled)
        {
            if (!isEnabled)
                _messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }

        public int PositionHeight
        {
            get => _positionHeight;

            set
            {
                _positionHeight = value;
                OnPropertyChanged("PositionHeight");
            }
        }

        public int PositionSlat
        {
            get => _positionSlat;

            set
            {
                _positionSlat = value;
                OnPropertyChanged("PositionSlat");
            }
        }

        public string PositionHeightRendered
        {
            get => _positionHeightRendered;

            set
            {
                _positionHeightRendered = value;
                OnPropertyChanged("PositionHeightRendered");
            }
        }

        public string PositionSlatRendered
        {
            get => _positionSlatRendered;

            set
            {
                _positionSlatRendered = value;
                OnPropertyChanged("PositionSlatRendered");
            }
        }

        public Status PositionValid
        {
            get => _positionValid;

            set
            {
                _positionValid = value;
                OnPropertyChanged("PositionValid");
            }
        }

        public Status SlatValid
        {
            get => _slatValid;

            set
            {
                _slatValid = value;
                OnPropertyChanged("SlatValid");
            }
        }

        /// <summary>
        /// The device-reported state that ToggleLimitedTravelRange reads to decide which state to
        /// request.
        /// </summary>
        public Status LimitedTravelRange
        {
            get => _limitedTravelRange;

            set
            {
                _limitedTravelRange = value;
                OnPropertyChanged("LimitedTravelRange");
            }
        }

        public Status UpperPosition
        {
            get => _upperPosition;

            set
            {
                _upperPosition = value;
                OnPropertyChanged("UpperPosition");
            }
        }

        public Status LowerPosition
        {
            get => _lowerPosition;

            set
            {
                _lowerPosition = value;
                OnPropertyChanged("LowerPosition");
            }
        }

        /// <summary>
        /// Comes from configuration (the reduce-drive-range mode), unlike LimitedTravelRange, which
        /// comes from device status bits.
        /// </summary>
        public bool IsLimitedTravelRangeEnabled
        {
            get => _isLimitedTravelRangeEnabled;

            set
            {
                _isLimitedTravelRangeEnabled = value;
                OnPropertyChanged("IsLimitedTravelRangeEnabled");
            }
        }

        public string TriggerReferenceMovementText
        {
            get => _triggerReferenceMovementText;

            set
            {
                _triggerReferenceMovementText = value;
                OnPropertyChanged("TriggerReferenceMovementText");
            }
        }

        public string ToggleTravelRangeButtonText
        {
            get => _toggleTravelRangeButtonText;

            set
            {
                _toggleTravelRangeButtonText = value;
                OnPropertyChanged("ToggleTravelRangeButtonText");
            }
        }

        public Visibility SlatsOperationsVisibility
        {
            get => _slatsOperationsVisibility;

            set
            {
                _slatsOperationsVisibility = value;
                OnPropertyChanged("SlatsOperationsVisibility");
            }
        }

        public bool SlatsAvailable
        {
            get => _slatsAvailable;

            set
            {
                _slatsAvailable = value;
                OnPropertyChanged("SlatsAvailable");
            }
        }

        public ushort SlatTurnTime
        {
            get => _slatTurnTime;

            set
            {
                _slatTurnTime = value;
                OnPropertyChanged("SlatTurnTime");
            }
        }

        public byte SlatSteps
        {
            get => _slatSteps;

            set
            {
                _slatSteps = value;
                OnPropertyChanged("SlatSteps");
            }
        }

        public ushort TotalTravelTimeDown
        {
            get => _totalTravelTimeDown;

            set
            {
                _totalTravelTimeDown = value;
                OnPropertyChanged("TotalTravelTimeDown");
            }
        }

        public ushort TotalTravelTimeUp
        {
            get => _totalTravelTimeUp;

            set
            {
                _totalTravelTimeUp = value;
                OnPropertyChanged("TotalTravelTimeUp");
            }
        }

        public int DesiredPositionHeight
        {
            get => _desiredPositionHeight;

            set
            {
                _desiredPositionHeight = value;
                OnPropertyChanged("DesiredPositionHeight");
            }
        }

        public int DesiredPositionSlat
        {
            get => _desiredPositionSlat;

            set
            {
                _desiredPositionSlat = value;
                OnPropertyChanged("DesiredPositionSlat");
            }
        }

        /// <summary>
        /// Mirrors IsEnabled as set by SetReadWriteMode and is never set anywhere else in this
        /// class.
        /// </summary>
        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;

            set
            {
                _isNotReadOnlyMode = value;
                OnPropertyChanged("IsNotReadOnlyMode");
            }
        }
    }

    /// <summary>
    /// Convert returns round(100 × value ÷ parameter) as an int. Both operands pass through
    /// Convert.ChangeType to double, so the parameter may be a string such as "255". For example,
    /// value 128 with parameter 255 gives 12800 / 255 = 50.196, which becomes 50. A null value
    /// yields DependencyProperty.UnsetValue, so the binding falls back to its default.
    /// </summary>
    public sealed class ValueToPercentageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            // Math.Round without a mode rounds midpoints to even, so a result of exactly 12.5
            // becomes 12 and 13.5 becomes 14.
            return (int)System.Math.Round(100 * (double)System.Convert.ChangeType(value, typeof(double))
                / (double)System.Convert.ChangeType(parameter, typeof(double)));
        }

        /// <summary>
        /// Reverses the scale as a double, without rounding, and expects value to be a boxed int.
        /// For example, 50 with parameter 255 gives 127.5, so a round trip from 128 does not return
        /// 128 exactly.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value / 100d * (double)System.Convert.ChangeType(parameter, typeof(double));
        }
    }
}
