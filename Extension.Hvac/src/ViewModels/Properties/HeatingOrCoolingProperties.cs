/*
 * Holds the heating/cooling state of one HVAC device channel for binding to a WPF view. The
 * constructor reads the channel's application configuration for the additional-output labels and
 * the system type. It then subscribes to the device's mode and actuating-value events. Each mode
 * event goes through the HeatingOrCoolingMode setter, which derives both on/off flags and all six
 * Visibility values from the new mode, the channel's device function and the system type, raising
 * a change notification for each. Actuating values are stored as received and announced to the
 * view.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Extension.Hvac.ViewModels.Properties
{
    public class HeatingOrCoolingProperties : NotifyPropertyChanged
    {
        private HeatingOrCoolingMode _heatingOrCoolingMode;
        private bool _isHeatingTurnedOn;
        private bool _isCoolingTurnedOn;
        private Visibility _heatingVisibility;
        private Visibility _coolingVisibility;
        private Visibility _additionalStageHeatingVisibility;
        private Visibility _additionalStageCoolingVisibility;
        private Visibility _additionalOutputForHeatingVisiblity;
        private Visibility _additionalOutputForCoolingVisiblity;
        /// <summary>
        /// Last actuating values received from the device; null until the first
        /// ActuatingValuesReceived event arrives.
        /// </summary>
        private ActuatingValues _actuatingValues;

        /// <summary>
        /// channel is a zero-based index into the device's channel configurations, so a value past
        /// the end makes ElementAt throw ArgumentOutOfRangeException here and in the mode setter.
        /// </summary>
        public HeatingOrCoolingProperties(byte channel, IHvacDevice device)
        {
            Channel = channel;
            Device = device;
            SwitchHeatingOrCoolingMode =
                new DelegateBasedCommand<HeatingOrCoolingMode>(mode =>
                {
                });
            // Runs the mode setter once so the flags and visibilities have values before any
            // device event arrives. It must come after Device and Channel are assigned, because
            // the setter reads both to find the device function.
            HeatingOrCoolingMode = HeatingOrCoolingMode.Cooling;

            device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
            device.ActuatingValuesReceived += DeviceActuatingValuesReceived;
            var config = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).Application;
            // Labels come from the localized message table keyed by the enum's name, with the
            // fallbacks described on SafeEnumRender.
            AdditionalOutputForHeating = SafeEnumRender(config.AdditionalOutputForHeatingStage);
            AdditionalOutputForCooling = SafeEnumRender(config.AdditionalOutputForCoolingStage);
            HeatingCoolingType = config.HeatingCoolingSystemType;
        }
        public ICommand SwitchHeatingOrCoolingMode { get; }

        public string AdditionalOutputForHeating { get; }
        public string AdditionalOutputForCooling { get; }
        public HeatingCoolingSystemType HeatingCoolingType { get; }
        
        public byte Channel { get; }
        public ActuatingValues ActuatingValues
        {
            get => _actuatingValues;
            private set {
                _actuatingValues = value;
                OnPropertyChanged();
            }
        }
        public IHvacDevice Device { get; }
        public bool IsHeatingTurnedOn
        {
            get => _isHeatingTurnedOn; 
            set
            {
                _isHeatingTurnedOn = value;
                OnPropertyChanged();
            }
        }
        public bool IsCoolingTurnedOn
        {
            get => _isCoolingTurnedOn;
            set
            {
                _isCoolingTurnedOn = value;
                OnPropertyChanged();
            }
        }

        public Visibility HeatingVisibility
        {
            get => _heatingVisibility; 
            private set
            {
                _heatingVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility CoolingVisibility
        {
            get => _coolingVisibility; 
            private set
            {
                _coolingVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility AdditionalStageHeatingVisibility
        {
            get => _additionalStageHeatingVisibility; 
            private set
            {
                _additionalStageHeatingVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility AdditionalStageCoolingVisibility
        {
            get => _additionalStageCoolingVisibility;
            private set
            {
                _additionalStageCoolingVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility AdditionalOutputForHeatingVisibility
        {
            get => _additionalOutputForHeatingVisiblity;
            private set
            {
                _additionalOutputForHeatingVisiblity = value;
                OnPropertyChanged();
            }
        }

        public Visibility AdditionalOutputForCoolingVisibility
        {
            get => _additionalOutputForCoolingVisiblity; 
            private set
            {
                _additionalOutputForCoolingVisiblity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting the mode recomputes every derived value: heating items show only in Heating,
        /// cooling items only in Cooling, and any other mode collapses all six. The additional
        /// stage rows also need the channel to be a ControllerDevice, and the additional output
        /// rows further need a TwoPipes system. For example, Heating on a two-pipe controller makes
        /// HeatingVisibility, AdditionalStageHeatingVisibility and
        /// AdditionalOutputForHeatingVisibility Visible and every cooling one Collapsed, while the
        /// same mode on an actuator device shows only HeatingVisibility.
        /// </summary>
        public HeatingOrCoolingMode HeatingOrCoolingMode
        {
            get => _heatingOrCoolingMode; private set {
                _heatingOrCoolingMode = value;
                IsHeatingTurnedOn = value == HeatingOrCoolingMode.Heating;
                HeatingVisibility = value == HeatingOrCoolingMode.Heating ? Visibility.Visible : Visibility.Collapsed;
                IsCoolingTurnedOn = value == HeatingOrCoolingMode.Cooling;
                CoolingVisibility = value == HeatingOrCoolingMode.Cooling ? Visibility.Visible : Visibility.Collapsed;
                // The device function is read from the configuration again on each mode change
                // rather than cached.
                var deviceFunction = Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).Application.DeviceFunction;
                AdditionalStageHeatingVisibility = _heatingOrCoolingMode == HeatingOrCoolingMode.Heating && deviceFunction == DeviceFunction.ControllerDevice ? Visibility.Visible : Visibility.Collapsed;
                AdditionalStageCoolingVisibility = _heatingOrCoolingMode == HeatingOrCoolingMode.Cooling && deviceFunction == DeviceFunction.ControllerDevice ? Visibility.Visible : Visibility.Collapsed;
                AdditionalOutputForHeatingVisibility = _heatingOrCoolingMode == HeatingOrCoolingMode.Heating && deviceFunction == DeviceFunction.ControllerDevice && HeatingCoolingType == HeatingCoolingSystemType.TwoPipes ? Visibility.Visible : Visibility.Collapsed;
                AdditionalOutputForCoolingVisibility = _heatingOrCoolingMode == HeatingOrCoolingMode.Cooling && deviceFunction == DeviceFunction.ControllerDevice && HeatingCoolingType == HeatingCoolingSystemType.TwoPipes ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged();
            }
        }
        
        private void DeviceActuatingValuesReceived(object sender, ActuatingValues e)
        {
            ActuatingValues = e;
        }

        /// <summary>
        /// The device's reported mode replaces the current one, and the setter recomputes all
        /// derived flags and visibilities from it.
        /// </summary>
        private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
        {
            HeatingOrCoolingMode = e.HeatingCoolingMode;
        }

        /// <summary>
        /// Turns an enum value into display text by looking up its name in the localized messages.
        /// A found entry is returned as text, and a null entry gives "-". Any exception, including
        /// a null enumValue failing on ToString, falls back to the raw enum name, or "-" when the
        /// value is null.
        /// </summary>
        private string SafeEnumRender(object enumValue)
        {
            try
            {
                object result = LocalizableStrings.Messages[enumValue.ToString()];
                if (result != null)
                {
                    return result.ToString();
                }
                return "-";
            }
            catch
            {
                return enumValue != null ? enumValue.ToString() : "-";
            }
        }
    }
}
