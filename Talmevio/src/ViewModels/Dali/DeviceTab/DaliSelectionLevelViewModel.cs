/*
 * Drives the selection-behaviour panel: the brightness levels for selected and unselected lamps
 * and the dimming mode (switching, dimming or blinking). A child view model edits the fade time or
 * flashing period of the chosen mode. Every change is written into the device settings object and
 * pushed to the shared commands manager, but mode and timing changes are sent only while the panel
 * is enabled. A read/write event from the event aggregator toggles IsEnabled, and choosing
 * blinking while enabled first asks the user to confirm.
 */
using Extension.DALI;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using System;
using System.Collections.Generic;
using System.Windows;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    public class DaliSelectionLevelViewModel : ViewModelBase
    {
        #region Private fields

        private readonly IEventAggregator _eventAggregator;

        private readonly DaliCommandsManager _commandsManager;

        private readonly LightDeviceDescription _deviceParams;

        private DimmingMode _currentDimmingMode;

        private ViewModelBase _currentDimmingViewModel;

        private readonly IMessageBoxService _messageBox;
        
        private int _brightnessLevelSelected;

        private int _brightnessLevelUnselected;

        private readonly LightDeviceSettings _deviceSettings;

        /// <summary>
        /// Set when the user refuses blinking; the next CurrentDimmingMode assignment then returns
        /// without a prompt or change, and the flag clears itself.
        /// </summary>
        private bool _blockCurrentDimmingModeUpdate = false;

        private Dictionary<DimmingMode, string> _dimmingModes;

        #endregion Private fields

        #region Public properties

        public Dictionary<DimmingMode, string> DimmingModes
        {
            get { return _dimmingModes; }
            set
            {
                _dimmingModes = value;
                OnPropertyChanged(() => DimmingModes);
            }
        }

        /// <summary>
        /// There is no equality check, so each assignment, even of the same value, updates the
        /// commands manager and the settings and calls SetCentralValue before notifying the view.
        /// </summary>
        public int BrightnessLevelSelected
        {
            get
            {
                return _brightnessLevelSelected;
            }
            set
            {
                _brightnessLevelSelected = value;
                OnBrightnessLevelSelectedChanged();
                OnPropertyChanged(() => BrightnessLevelSelected);
            }
        }

        public int BrightnessLevelUnselected
        {
            get
            {
                return _brightnessLevelUnselected;
            }
            set
            {
                _brightnessLevelUnselected = value;
                OnBrightnessLevelUnselectedChanged();
                OnPropertyChanged(() => BrightnessLevelUnselected);
            }
        }

        /// <summary>
        /// Reads false whenever the panel is disabled, whatever the stored flag holds. The setter
        /// compares only against the stored flag, so OnSwitchToReadWriteEvent raises the
        /// notification itself when IsEnabled changes.
        /// </summary>
        public bool IsSwitchingEnabled
        {
            get
            {
                return _isSwitchingEnabled && IsEnabled;
            }
            set
            {
                if (_isSwitchingEnabled == value)
                    return;

                _isSwitchingEnabled = value;
                OnPropertyChanged(() => IsSwitchingEnabled);
            }
        }

        public DimmingMode CurrentDimmingMode
        {
            get { return _currentDimmingMode; }
            set
            {
                if (_currentDimmingMode == value || _blockCurrentDimmingModeUpdate)
                {
                    _blockCurrentDimmingModeUpdate = false;
                    return;
                }

                // On acceptance the field changes and OnDimmingModeChanged swaps the child view
                // model and sends the mode; on refusal the field keeps its old value.
                if (AgreedToChangeDimmingMode(value))
                {
                    _currentDimmingMode = value;
                    OnDimmingModeChanged(value);
                }
                else
                {
                    // Arms the block so the next assignment is swallowed and reassigns the mode
                    // list; the notification below then reports the unchanged old mode.
                    _blockCurrentDimmingModeUpdate = true;
                    DimmingModes = InitializeDimmingModes();
                }

                OnPropertyChanged(() => CurrentDimmingMode);
            }
        }

        /// <summary>
        /// Only a switch to Blinking while enabled prompts. Dimming, for example, is accepted
        /// without a dialog, Blinking while disabled is accepted, and Blinking with a No answer is
        /// refused.
        /// </summary>
        private bool AgreedToChangeDimmingMode(DimmingMode value) => value != DimmingMode.Blinking || !IsEnabled || AgreeToBlink() == MessageBoxResult.Yes;

        public ViewModelBase CurrentDimmingViewModel
        {
            get { return _currentDimmingViewModel; }
            set
            {
                if (_currentDimmingViewModel == value)
                    return;

                _currentDimmingViewModel = value;
                OnPropertyChanged(() => CurrentDimmingViewModel);
            }
        }

        private DaliDimmingViewModel DimmingViewModel { get; set; }

        private DaliFlashingViewModel FlashingViewModel { get; set; }

        #endregion Public properties

        public DaliSelectionLevelViewModel(IMessageBoxService messageBox, IEventAggregator eventAggregator, DaliCommandsManager commandsManager,
            LightDeviceDescription deviceParams)
        {
            _eventAggregator = eventAggregator;
            _commandsManager = commandsManager;
            _deviceParams = deviceParams;
            _deviceSettings = deviceParams.DeviceSettings;
            _messageBox = messageBox;

            // Initialize must run before the brightness values are copied to the commands manager,
            // because it loads them from the settings.
            Initialize();

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            // The brightness values are set directly, without setting BrightnessChanged or calling
            // SetCentralValue. The byte cast wraps anything outside 0 to 255, so 300 becomes 44.
            _commandsManager.BrightnessUnselected = (byte)BrightnessLevelUnselected;
            _commandsManager.BrightnessSelected = (byte)BrightnessLevelSelected;
        }
        private bool _isSwitchingEnabled = true;

        /// <summary>
        /// A true payload disables the panel and false enables it; both child view models follow
        /// the parent's IsEnabled.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;
            DimmingViewModel.IsEnabled = IsEnabled;
            FlashingViewModel.IsEnabled = IsEnabled;
            OnPropertyChanged(() => IsSwitchingEnabled);
            
            // When the panel becomes enabled while in Blinking mode, the user is asked again. A
            // refusal falls back to Switching through the setter, which sends the new mode because
            // the panel is now enabled.
            if (CurrentDimmingMode == DimmingMode.Blinking && !AgreedToChangeDimmingMode(DimmingMode.Blinking))
                CurrentDimmingMode = DimmingMode.Switching;
        }

        private void Initialize()
        {
            // Both child view models are built before any mode is applied, because
            // OnDimmingChanged reads both of them.
            DimmingViewModel = new DaliDimmingViewModel(this, _deviceParams.DeviceSettings.FadeTime);
            FlashingViewModel = new DaliFlashingViewModel(this, _deviceParams.DeviceSettings.FlashingPeriod);
            // Without SetDimmingModeCapable the stored mode is ignored and Switching is used. The
            // field is set directly, so no prompt or command occurs here.
            _currentDimmingMode = _deviceParams.DaliParams.SetDimmingModeCapable ? _deviceParams.DeviceSettings.DimmingMode : DimmingMode.Switching;
            DimmingModes = InitializeDimmingModes();

            switch (CurrentDimmingMode)
            {
                case DimmingMode.Dimming:
                    CurrentDimmingViewModel = DimmingViewModel;
                    break;
                case DimmingMode.Blinking:
                    CurrentDimmingViewModel = FlashingViewModel;
                    break;
                // Any other value goes through the setter. If the field already holds Switching
                // the setter returns early; otherwise Switching is applied like a user change,
                // including OnDimmingChanged, and no child view model is shown.
                default:
                    CurrentDimmingMode = DimmingMode.Switching;
                    break;
            }

            // IsSwitchingEnabled follows the same capability flag that forced Switching above.
            IsSwitchingEnabled = _deviceParams.DaliParams.SetDimmingModeCapable;

            // The brightness fields are assigned directly, so loading does not set
            // BrightnessChanged or call SetCentralValue.
            _brightnessLevelUnselected = _deviceSettings.BrightnessLevelUnselected;
            _brightnessLevelSelected = _deviceSettings.BrightnessLevelSelected;
        }

        /// <summary>
        /// Each set copies the value to the commands manager, sets BrightnessChanged, stores the
        /// value in the settings, and then calls SetCentralValue with the device's support flag.
        /// </summary>
        private void OnBrightnessLevelSelectedChanged()
        {
            _commandsManager.BrightnessSelected = (byte)BrightnessLevelSelected;
            _commandsManager.BrightnessChanged = true;
            _deviceSettings.BrightnessLevelSelected = BrightnessLevelSelected;
            _commandsManager.SetCentralValue(_deviceParams.DaliParams.IsSetCentralValueSupported);
        }

        private void OnBrightnessLevelUnselectedChanged()
        {
            _commandsManager.BrightnessUnselected = (byte)BrightnessLevelUnselected;
            _commandsManager.BrightnessChanged = true;
            _deviceSettings.BrightnessLevelUnselected = BrightnessLevelUnselected;
            _commandsManager.SetCentralValue(_deviceParams.DaliParams.IsSetCentralValueSupported);
        }

        /// <summary>
        /// Called by this class and by both child view models. It always stores the mode, flashing
        /// period and fade time in the settings but sends SetDimmingMode only while enabled, so
        /// changes made while disabled are only stored.
        /// </summary>
        public void OnDimmingChanged()
        {
            _deviceSettings.DimmingMode = CurrentDimmingMode;
            _deviceSettings.FlashingPeriod = FlashingViewModel.FlashingPeriod;
            _deviceSettings.FadeTime = DimmingViewModel.FadeTime;
            if (IsEnabled)
                _commandsManager.SetDimmingMode(DimmingViewModel.FadeTime, CurrentDimmingMode, FlashingViewModel.FlashingPeriod);
        }

        private void OnDimmingModeChanged(DimmingMode mode)
        {
            switch (mode)
            {
                case DimmingMode.Dimming:
                    CurrentDimmingViewModel = DimmingViewModel;
                    break;
                case DimmingMode.Blinking:
                    CurrentDimmingViewModel = FlashingViewModel;
                    break;
                case DimmingMode.Switching:
                    CurrentDimmingViewModel = null;
                    break;
            }

            OnDimmingChanged();
        }

        private MessageBoxResult AgreeToBlink()
        {
            // No is the default button, so only an explicit Yes allows blinking.
            return _messageBox.Show(
                (string)LocalizableStrings.Messages["DependingOnLampTypeTheBlinkingSelectionBehaviourCanCauseDamagesToTheLamp"] + Environment.NewLine +
                LocalizableStrings.Messages["AreYouSure"],
                string.Empty,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No);
        }

        public override void Unload()
        {
            // Stops read/write events from reaching this instance after the tab is unloaded.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(OnSwitchToReadWriteEvent);
        }

        private static Dictionary<DimmingMode, string> InitializeDimmingModes()
        {
            // Builds a new dictionary on every call, with the labels looked up from the localized
            // messages.
            return new Dictionary<DimmingMode, string>
                                      {
                                          { DimmingMode.Switching, (string)LocalizableStrings.Messages["Switching"]},
                                          { DimmingMode.Dimming, (string)LocalizableStrings.Messages["Dimming"]},
                                          { DimmingMode.Blinking, (string)LocalizableStrings.Messages["Blinking"]}
                                      };
        }
    }
}
