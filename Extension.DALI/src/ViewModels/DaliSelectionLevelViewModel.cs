/*
 * Drives a DALI device's selection-level settings: dimming mode, fade time, flashing period,
 * selected and unselected brightness, and emergency converter. Two child panels own the fade-time
 * and flashing-period choices, and the current mode decides which one is shown. Their changes come
 * back through OnDimmingChanged, which saves to LightDeviceSettings and sends to the device only
 * while the view is enabled. A read/write switch event flips the enabled state, choosing
 * continuous blink asks for confirmation while enabled, and ApplyChanges sends the full request.
 * Unload must run to drop the event subscription.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using lanleLor.Utils;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Environment = System.Environment;

namespace Extension.DALI.ViewModels
{
    public class DaliSelectionLevelViewModel : ViewModelBase, IDimmingReceiver
    {
        private readonly IEventAggregator _eventAggregator;
        private DimmingMode _currentDimmingMode;
        private ViewModelBase _currentDimmingViewModel;
        private readonly IMessageBoxService _messageBox;
        private bool _isSwitchingEnabled;
        /// <summary>
        /// Brightness is kept as raw ints and exposed through enum casts, so ApplyChanges can send
        /// the values as bytes directly.
        /// </summary>
        private int _brightnessLevelSelectedRaw;
        private int _brightnessLevelUnselectedRaw;
        private EmergencyConverters _emergencyConverter;
        private DaliViewSettings _daliViewConfiguration;
        /// <summary>
        /// This flag is set when the user refuses a mode change. The next CurrentDimmingMode
        /// assignment is then swallowed and clears it.
        /// </summary>
        private bool _blockCurrentDimmingModeUpdate;
        private readonly LightDeviceSettings _lightDeviceSettings;
        private readonly IDaliDevice _daliDevice;
        private Dictionary<DimmingMode, string> _dimmingModes;
        private Dictionary<BrightnessLevelSelected, string> _brightnessLevelSelectedModes;
        private Dictionary<BrightnessLevelUnselected, string> _brightnessLevelUnselectedModes;
        private Dictionary<EmergencyConverters, string> _emergencyConverters;
        private Dictionary<FadeTime, string> _fadeTimes;


        public ICommand ApplyChanges { get; }


        public Dictionary<DimmingMode, string> DimmingModes
        {
            get => _dimmingModes;
            set
            {
                _dimmingModes = value;
                OnPropertyChanged(nameof(DimmingModes));
            }
        }

        public Dictionary<BrightnessLevelSelected, string> BrightnessLevelSelectedModes
        {
            get => _brightnessLevelSelectedModes;
            set
            {
                _brightnessLevelSelectedModes = value;
                OnPropertyChanged(nameof(BrightnessLevelSelectedModes));
            }
        }

        public Dictionary<BrightnessLevelUnselected, string> BrightnessLevelUnselectedModes
        {
            get => _brightnessLevelUnselectedModes;
            set
            {
                _brightnessLevelUnselectedModes = value;
                OnPropertyChanged(nameof(BrightnessLevelUnselectedModes));
            }
        }

        public Dictionary<EmergencyConverters, string> EmergencyConverters
        {
            get => _emergencyConverters;
            set
            {
                _emergencyConverters = value;
                OnPropertyChanged(nameof(EmergencyConverters));
            }
        }


        public Dictionary<FadeTime, string> FadeTimes
        {
            get => _fadeTimes;
            set
            {
                _fadeTimes = value;
                OnPropertyChanged(nameof(FadeTimes));
            }
        }

        public BrightnessLevelSelected CurrentBrightnessLevelSelected
        {
            get => (BrightnessLevelSelected) _brightnessLevelSelectedRaw;
            set
            {
                _brightnessLevelSelectedRaw = (byte) value;
                OnPropertyChanged(nameof(CurrentBrightnessLevelSelected));
            }
        }

        public BrightnessLevelUnselected CurrentBrightnessLevelUnselected
        {
            get => (BrightnessLevelUnselected) _brightnessLevelUnselectedRaw;
            set
            {
                _brightnessLevelUnselectedRaw = (byte) value;
                OnPropertyChanged(nameof(CurrentBrightnessLevelUnselected));
            }
        }

        public EmergencyConverters CurrentEmergancyConverter
        {
            get => _emergencyConverter;
            set
            {
                _emergencyConverter = value;
                OnPropertyChanged(nameof(CurrentEmergancyConverter));
            }
        }

        public bool IsSwitchingEnabled
        {
            // The stored capability flag is gated by IsEnabled, so a change to IsEnabled must
            // raise this property by hand, as OnSwitchToReadWriteEvent does.
            get => _isSwitchingEnabled && IsEnabled;
            set
            {
                if (_isSwitchingEnabled == value) return;
                _isSwitchingEnabled = value;
                OnPropertyChanged("IsSwitchingEnabled");
            }
        }

        public DimmingMode CurrentDimmingMode
        {
            get => _currentDimmingMode;
            set
            {
                // Equal values and the one blocked assignment both stop here, and either way the
                // block flag is cleared.
                if (_currentDimmingMode == value || _blockCurrentDimmingModeUpdate)
                {
                    _blockCurrentDimmingModeUpdate = false;
                    return;
                }

                if (AgreedToChangeDimmingMode(value))
                {
                    _currentDimmingMode = value;
                    OnDimmingModeChanged(value);
                }
                else
                {
                    // On refusal, the mode stays as it was and the block flag is armed.
                    // Reassigning DimmingModes raises its change so bound selectors refresh their
                    // list.
                    _blockCurrentDimmingModeUpdate = true;
                    DimmingModes = _daliViewConfiguration.DimmingModes;
                }

                // This is raised in both outcomes, so a bound control re-reads either the accepted
                // mode or the unchanged one.
                OnPropertyChanged(nameof(CurrentDimmingMode));
            }
        }

        private bool AgreedToChangeDimmingMode(DimmingMode value)
        {
            // Non-blink modes pass at once. Blink passes without a prompt while the view is
            // disabled; otherwise the user must answer Yes to AgreeToBlink, whose default is No.
            bool mode = value != DimmingMode.ContinousBlink;
            return mode || !IsEnabled ||
                   AgreeToBlink() == MessageBoxResult.Yes;
        }

        public ViewModelBase CurrentDimmingViewModel
        {
            get => _currentDimmingViewModel;
            set
            {
                if (ReferenceEquals(_currentDimmingViewModel, value)) return;
                _currentDimmingViewModel = value;
                OnPropertyChanged(nameof(CurrentDimmingViewModel));
            }
        }

        /// <summary>
        /// Both panels are created once in Initialize and kept, so switching modes keeps the keys
        /// already chosen in each.
        /// </summary>
        private DaliDimmingViewModel DimmingViewModel { get; set; }
        private DaliFlashingViewModel FlashingViewModel { get; set; }

        public DaliSelectionLevelViewModel(IDaliDevice daliDevice, IMessageBoxService messageBox,
            IEventAggregator eventAggregator, LightDeviceSettings lightDeviceSettings)
        {
            _lightDeviceSettings = lightDeviceSettings;
            _daliDevice = daliDevice;
            _eventAggregator = eventAggregator;
            _messageBox = messageBox;
            // The subscription is made before Initialize, and Unload removes it.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            _daliViewConfiguration = DaliViewSettingsConfigurator.ProvideConfiguration();
            Initialize();

            // Both brightness values are written to the device and the settings. Then one request
            // is sent with the current fade key, flashing-period key, mode and emergency
            // converter.
            ApplyChanges = new DelegateBasedCommand(() =>
            {
                _daliDevice.BrightnessSelected = (byte) _brightnessLevelSelectedRaw;
                _lightDeviceSettings.BrightnessLevelSelected = _brightnessLevelSelectedRaw;

                _daliDevice.BrightnessUnselected = (byte) _brightnessLevelUnselectedRaw;
                _lightDeviceSettings.BrightnessLevelUnselected = _brightnessLevelUnselectedRaw;
                _daliDevice.ApplySetDimmingModeRequest(_daliDevice.BrightnessSelected,
                    _daliDevice.BrightnessUnselected,
                    DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey, CurrentDimmingMode,
                    CurrentEmergancyConverter, false);
            });
        }

        private void OnSwitchToReadWriteEvent(bool e)
        {
            // A true e disables the view, and the children take the same state. IsSwitchingEnabled
            // is raised because its getter reads IsEnabled.
            IsEnabled = !e;
            DimmingViewModel.IsEnabled = IsEnabled;
            FlashingViewModel.IsEnabled = IsEnabled;
            OnPropertyChanged("IsSwitchingEnabled");
            // Only an enabled view with blink active can fail this check, and only when the user
            // answers No. The mode then falls back to Dimming through the setter, which saves and
            // sends it. If an earlier refusal left the block flag set, this assignment is
            // swallowed instead.
            if (CurrentDimmingMode == DimmingMode.ContinousBlink && !AgreedToChangeDimmingMode(DimmingMode.ContinousBlink))
            {
                CurrentDimmingMode = DimmingMode.Dimming;
            }
        }

        private void Initialize()
        {
            // Fade keys 0, 2, 4 and 6 map to 0, 1, 2 and 4 seconds. A persisted fade time outside
            // these keys falls back to 0.
            DimmingViewModel = new DaliDimmingViewModel(this, _lightDeviceSettings.FadeTime, new List<System.Tuple<byte, double>>
            {
                new System.Tuple<byte, double>(0, 0.0),
                new System.Tuple<byte, double>(2, 1.0),
                new System.Tuple<byte, double>(4, 2.0),
                new System.Tuple<byte, double>(6, 4.0)
            });
            // Flashing keys are the positions 0 to 3, standing for 1, 2, 4 and 8 seconds.
            FlashingViewModel = new DaliFlashingViewModel(this, _lightDeviceSettings.FlashingPeriod, new List<double> { 1.0, 2.0, 4.0, 8.0 });
            // The device gets at least 1. For example, a persisted fade time of 0 sends 1, while
            // the dimming panel still shows key 0.
            _daliDevice.FadeTime = System.Math.Max((byte) 1, _lightDeviceSettings.FadeTime);
            _daliDevice.FlashingPeriod = _lightDeviceSettings.FlashingPeriod;
            // These fixed starting values go to the device now. ApplyChanges later sends whatever
            // raw values are held at that time.
            _brightnessLevelSelectedRaw = 255;
            _brightnessLevelUnselectedRaw = 26;
            _daliDevice.BrightnessSelected = (byte) _brightnessLevelSelectedRaw;
            _daliDevice.BrightnessUnselected = (byte) _brightnessLevelUnselectedRaw;
            IsSwitchingEnabled = _daliDevice.Capabilities.HasDimmingMode;
            // Without dimming-mode support the saved mode is ignored and Dimming is used.
            _currentDimmingMode = _daliDevice.Capabilities.HasDimmingMode
                ? _lightDeviceSettings.DimmingMode
                : DimmingMode.Dimming;
            // The collections are assigned to fields directly, so no change notifications are
            // raised during construction.
            InitializeSettingCollections();
            // The initial state is sent whatever IsEnabled is, unlike in OnDimmingChanged.
            _daliDevice.SetDimmingMode(DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey,
                CurrentDimmingMode);
            switch (CurrentDimmingMode)
            {
                case DimmingMode.Dimming:
                    CurrentDimmingViewModel = DimmingViewModel;
                    break;
                case DimmingMode.ContinousBlink:
                    CurrentDimmingViewModel = FlashingViewModel;
                    break;
                // Any other saved mode is routed through the setter, which shows the dimming panel
                // and saves Dimming back to the settings.
                default:
                    CurrentDimmingMode = DimmingMode.Dimming;
                    break;
            }
        }

        public void OnDimmingChanged()
        {
            // Every call saves all three values, even when only one changed. The fade time is
            // stored as at least 1, so key 0 is saved as 1; on the next load, 1 is not a fade key
            // and falls back to key 0.
            _lightDeviceSettings.DimmingMode = CurrentDimmingMode;
            _lightDeviceSettings.FlashingPeriod = FlashingViewModel.FlashingPeriodKey;
            _lightDeviceSettings.FadeTime = System.Math.Max((byte) 1, DimmingViewModel.FadeTimeKey);
            // While the view is disabled, choices are saved but not sent to the device.
            if (IsEnabled)
            {
                _daliDevice.SetDimmingMode(DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey,
                    CurrentDimmingMode);
            }
        }

        private void OnDimmingModeChanged(DimmingMode mode)
        {
            // Modes other than Dimming and ContinousBlink keep the current panel but are still
            // saved and sent.
            switch (mode)
            {
                case DimmingMode.Dimming:
                    CurrentDimmingViewModel = DimmingViewModel;
                    break;
                case DimmingMode.ContinousBlink:
                    CurrentDimmingViewModel = FlashingViewModel;
                    break;
            }

            OnDimmingChanged();
        }

        private MessageBoxResult AgreeToBlink()
        {
            // Two localized messages are joined by a newline and shown with Yes/No buttons, with
            // No as the default result.
            return _messageBox.Show(
                $"{LocalizableStrings.Messages["DependingOnLampTypeTheBlinkingSelectionBehaviourCanCauseDamagesToTheLamp"]}{Environment.NewLine}{LocalizableStrings.Messages["UseNewSetting"]}",
                string.Empty,
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(OnSwitchToReadWriteEvent);
        }

        private void InitializeSettingCollections()
        {
            // These dictionaries come from the configuration loaded in the constructor, the same
            // source that a refused mode change reassigns DimmingModes from.
            _emergencyConverters = _daliViewConfiguration.EmergencyConverters;
            _dimmingModes = _daliViewConfiguration.DimmingModes;
            _brightnessLevelUnselectedModes = _daliViewConfiguration.BrightnessLevelUnselectedModes;
            _brightnessLevelSelectedModes = _daliViewConfiguration.BrightnessLevelSelectedModes;
            _fadeTimes = _daliViewConfiguration.FadeTimes;
        }
    }
}
