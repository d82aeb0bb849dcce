/*
 * Holds the dimming mode chosen for a DALI ballast selection and shows the matching dimming or
 * flashing sub view model. Each change of mode, or of a sub view model's value, is copied into
 * LightDeviceSettings. While enabled and with UpdateDeviceSettingsUponChange set, it is also sent
 * to DaliDevice through SetDimmingMode. Choosing Flashing while enabled needs the user's consent,
 * and SwitchToReadWriteEvent toggles the enabled state, asking again if Flashing is active.
 * InitializeViewModels must run before the event handler or any mode change, since those read both
 * sub view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.DaliBallastSelection
{
    public abstract class DaliBallastSelectionViewModelBase : ViewModelBase, IDimmingReceiver
    {
        private readonly IEventAggregator _eventAggregator;
        private ViewModelBase _currentDimmingViewModel;
        protected int _brightnessLevelSelectedRaw;
        protected int _brightnessLevelUnselectedRaw;
        /// <summary>
        /// Set when the user declines Flashing. The next assignment to CurrentDimmingMode, whatever
        /// its value, is then ignored once and the flag is cleared.
        /// </summary>
        private bool _blockCurrentDimmingModeUpdate;
        private bool _isSwitchingEnabled;
        private DimmingMode _currentDimmingMode;
        private readonly IMessageBoxService _messageBox;

        protected DaliDimmingViewModel DimmingViewModel { get; set; }
        protected DaliFlashingViewModel FlashingViewModel { get; set; }
        public IDaliDevice DaliDevice { get; }
        protected bool UpdateDeviceSettingsUponChange { get; set; } = true;
        public bool IsSwitchingEnabled
        {
            // Combines with IsEnabled, which is why the read-write handler raises a change for
            // this property.
            get => _isSwitchingEnabled && IsEnabled;
            set
            {
                if (_isSwitchingEnabled == value) return;
                _isSwitchingEnabled = value;
                OnPropertyChanged(nameof(IsSwitchingEnabled));
            }
        }
        protected LightDeviceSettings LightDeviceSettings { get; }

        public ViewModelBase CurrentDimmingViewModel
        {
            get => _currentDimmingViewModel;
            set
            {
                if (_currentDimmingViewModel == value) return;
                _currentDimmingViewModel = value;
                OnPropertyChanged(nameof(CurrentDimmingViewModel));
            }
        }
        public DimmingMode CurrentDimmingMode
        {
            get => _currentDimmingMode;
            set
            {
                // Example: the mode is Linear, Flashing is set and declined, so the flag is set
                // and the notification reports Linear. The next assignment returns here and clears
                // the flag. An assignment equal to the current value also clears it.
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
            
                else _blockCurrentDimmingModeUpdate = true;
                // Raised on decline as well, so views reread the unchanged mode.
                OnPropertyChanged(nameof(CurrentDimmingMode));
            }
        }


        protected DaliBallastSelectionViewModelBase(
            IDaliDevice daliDevice,
            IEventAggregator eventAggregator,
            LightDeviceSettings lightDeviceSettings, IMessageBoxService messageBox)
        {
            DaliDevice = daliDevice;
            LightDeviceSettings = lightDeviceSettings;
            _eventAggregator = eventAggregator;
            // Unsubscribed in Unload.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            _messageBox = messageBox;
        }

        protected virtual void InitializeViewModels(List<Tuple<byte, double>> fadeTimes, List<double> flashPeriods)
        {
            DimmingViewModel = new DaliDimmingViewModel(this, LightDeviceSettings.FadeTime, fadeTimes);
            FlashingViewModel = new DaliFlashingViewModel(this, LightDeviceSettings.FlashingPeriod, flashPeriods);
        }

        protected virtual void OnSwitchToReadWriteEvent(bool e)
        {
            // A true argument disables this view model and both sub view models. If Flashing is
            // active, consent is asked only when the argument is false, because
            // AgreedToChangeDimmingMode skips the prompt while disabled. A No sets None, which
            // goes through OnDimmingModeChanged and may be written to the device.
            IsEnabled = !e;
            DimmingViewModel.IsEnabled = IsEnabled;
            FlashingViewModel.IsEnabled = IsEnabled;
            OnPropertyChanged(nameof(IsSwitchingEnabled));
            if (CurrentDimmingMode == DimmingMode.Flashing &&
                !AgreedToChangeDimmingMode(DimmingMode.Flashing))
                CurrentDimmingMode = DimmingMode.None;
        }

        protected virtual void Initialize()
        {
        }

        public virtual void OnDimmingChanged()
        {
            // Copies the mode and both sub view models' keys into the settings even while
            // disabled. Only the device write depends on IsEnabled and
            // UpdateDeviceSettingsUponChange.
            LightDeviceSettings.DimmingMode = CurrentDimmingMode;
            LightDeviceSettings.FlashingPeriod = FlashingViewModel.FlashingPeriodKey;
            LightDeviceSettings.FadeTime = DimmingViewModel.FadeTimeKey;
            if (IsEnabled && UpdateDeviceSettingsUponChange)
                DaliDevice.SetDimmingMode(DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey,
                    CurrentDimmingMode);
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(OnSwitchToReadWriteEvent);
        }

        private bool AgreedToChangeDimmingMode(DimmingMode value)
        {
            // Only a change to Flashing while enabled prompts. Any other mode, or any mode while
            // disabled, is accepted without asking.
            return value != DimmingMode.Flashing || !IsEnabled || AgreeToBlink() == MessageBoxResult.Yes;
        }

        protected virtual ViewModelBase GetViewModel(DimmingMode mode)
        {
            // None and unlisted modes give null, so no sub view is shown.
            switch (mode)
            {
                case DimmingMode.Linear: return DimmingViewModel;
                case DimmingMode.Flashing: return FlashingViewModel;
                case DimmingMode.None: return null;
                default: return null;
            }
        }

        protected virtual void OnDimmingModeChanged(DimmingMode mode)
        {
            // Swaps the shown sub view model first, then stores and writes the same values as
            // OnDimmingChanged.
            CurrentDimmingViewModel = GetViewModel(mode);
            LightDeviceSettings.DimmingMode = CurrentDimmingMode;
            LightDeviceSettings.FlashingPeriod = FlashingViewModel.FlashingPeriodKey;
            LightDeviceSettings.FadeTime = DimmingViewModel.FadeTimeKey;
            if (IsEnabled && UpdateDeviceSettingsUponChange)
                DaliDevice.SetDimmingMode(DimmingViewModel.FadeTimeKey, FlashingViewModel.FlashingPeriodKey,
                    CurrentDimmingMode);
        }

        private MessageBoxResult AgreeToBlink()
        {
            // No is the default result, so Flashing is kept only on an explicit Yes.
            return _messageBox.Show((string)LocalizableStrings.Messages["DependingOnLampTypeTheBlinkingSelectionBehaviourCanCauseDamagesToTheLamp"] + Environment.NewLine + LocalizableStrings.Messages["UseNewSetting"]?.ToString(),string.Empty,MessageBoxButton.YesNo,MessageBoxImage.Question,MessageBoxResult.No);
        }

    }
}
