/*
 * Presents one controller channel of an HVAC device as a tab. The constructor builds the
 * heating/cooling, operating-mode and control-value helpers and a setpoint editor for the channel,
 * then subscribes to three device events. The event handlers copy received values into bindable
 * properties, and for display text they read this channel's setpoint configuration. OnEnter must
 * run when the tab is shown: it stops whatever the device was monitoring and then starts the
 * monitors whose events feed these handlers. SetConfigurationMode switches the tab and its
 * editable parts between read-only and editable in one step.
 */
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.ViewModels.Properties;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;

namespace Extension.Hvac.ViewModels
{
    public class HvacControllerViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Holds Status.Changed while the device reports the setpoint as overwritten, otherwise
        /// Status.Ok.
        /// </summary>
        private Status _setPointOverwritten;
        private Status _operatingModeOverwritten;
        /// <summary>
        /// The four display strings below already carry their unit: " °C" for absolute setpoints
        /// and " K" for offsets.
        /// </summary>
        private string _standbyAbsolute;
        private string _economyAbsolute;
        private string _standbyOffset;
        private string _economyOffset;
        /// <summary>
        /// True only while the received operating mode is Comfort, so the setpoint is offered for
        /// editing only in that mode.
        /// </summary>
        private bool _setpointEnabled;

        public IHvacDevice Device { get; }

        public string CurrentRoomTemperature { get; private set; }
        public HeatingOrCoolingProperties HeatingOrCoolingProperties { get; }

        public OperatingModeProperties OperatingModeProperties { get; }

        public ControlValuesProperties ControlValuesProperties { get;}

        public IHvacConfigurationPart ParaSetPointConfiguration { get; }

        public byte Channel { get; }

        public bool SetpointEnabled
        {
            get => _setpointEnabled;
            private set
            {
                _setpointEnabled = value;
                OnPropertyChanged(nameof(SetpointEnabled));
            }
        }

        public string StandbyAbsolute
        {
            get => _standbyAbsolute;
            private set
            {
                _standbyAbsolute = value;
                OnPropertyChanged(nameof(StandbyAbsolute));
            }
        }

        public string StandbyOffset
        {
            get => _standbyOffset;
            private set
            {
                _standbyOffset = value;
                OnPropertyChanged(nameof(StandbyOffset));
            }
        }

        public string EconomoyAbsolute
        {
            get => _economyAbsolute;
            private set
            {
                _economyAbsolute = value;
                OnPropertyChanged(nameof(EconomoyAbsolute));
            }
        }

        public string EconomyOffset
        {
            get => _economyOffset;
            private set
            {
                _economyOffset = value;
                OnPropertyChanged(nameof(EconomyOffset));
            }
        }

        public Status SetPointOverwritten
        {
            get => _setPointOverwritten;
            private set
            {
                _setPointOverwritten = value;
                OnPropertyChanged(nameof(SetPointOverwritten));
            }
        }

        public Status OperatingModeOverwritten
        {
            get => _operatingModeOverwritten;
            private set
            {
                _operatingModeOverwritten = value;
                OnPropertyChanged(nameof(OperatingModeOverwritten));
            }
        }

        /// <summary>
        /// The channel indexes ChannelsConfigurations through ElementAt, so a channel at or beyond
        /// the configured count throws ArgumentOutOfRangeException here. unitForIComponent is only
        /// passed on to ControlValuesProperties.
        /// </summary>
        public HvacControllerViewModel(byte channel, IHvacDevice device, string unitForIComponent)
        {
            Channel = channel;
            Device = device;
            HeatingOrCoolingProperties = new HeatingOrCoolingProperties(channel, device);
            OperatingModeProperties = new OperatingModeProperties(channel, device);
            ControlValuesProperties = new ControlValuesProperties(channel, device, unitForIComponent);
            ParaSetPointConfiguration = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).ParaSetPointConfiguration;
            // The caption is taken from the localization table under the key "Controller".
            Caption = LocalizableStrings.Messages["Controller"].ToString();

            SetPointTemperature = new EditableDoubleOutputViewModel(new EditableOutputParams<double>
            {
                Unit = "°C",
                WriteValue = val =>
                {
                    // The device takes hundredths of a degree as a short. For example, 21.5 °C
                    // becomes 2150 and -3.456 becomes -346 after rounding. The -100..100 range
                    // limits this to -10000..10000, which fits in a short.
                    var realValue = (short) System.Math.Round(val * 100);
                    device.SetSetPoint(channel, realValue);
                },
                ResetValue = () =>
                {
                    // Reset does not write a value; it asks the device to clear the setpoint for
                    // this channel.
                    device.ClearSetPoint(channel);
                },
                Range = new MinMax<double>(-100.0, 100.0),
                RefreshType = Refreshtype.PeriodicRefreshWhenSelected
            });

            // Only the RTC handler checks the event's channel. The other two handlers update this
            // tab from whatever event the device raises.
            device.RtcSetpointAndModeInfoReceived += DeviceRtcSetpointAndModeInfoReceived;
            device.ControllerComponentsValuesReceived += DeviceControllerComponentsValuesReceived;
            device.ControllerOverwrittenValuesReceived += DeviceControllerOverwrittenValuesReceived;
        }

        private void DeviceControllerOverwrittenValuesReceived(object sender, ControllerOverwrittenValues e)
        {
            // Each boolean flag maps straight to a Status: true gives Changed and false gives Ok.
            SetPointOverwritten = e.SetPointOverwritten ? Status.Changed : Status.Ok;
            OperatingModeOverwritten = e.OperatingModeOverwritten ? Status.Changed : Status.Ok;
        }

        private void DeviceControllerComponentsValuesReceived(object sender, ControllerComponents e)
        {
            // The event arguments are not read; the event only triggers a refresh from
            // configuration. The text depends on the device's current mode: cooling shows
            // increases, heating shows reductions, and any other mode leaves the previous strings
            // unchanged.
            if (Device.CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                // The configuration is looked up again by channel on each event, so changes to the
                // configuration appear at the next event.
                StandbyOffset = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.IncreaseForStandbyCooling} K";
                EconomyOffset = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.IncreaseForEcoCooling} K";

                StandbyAbsolute = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.SetpointStandbyCoolingAbsolute} °C";
                EconomoyAbsolute  = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.SetpointEconomyCoolingAbsolute} °C";
            }
            else if (Device.CurrentMode == HeatingOrCoolingMode.Heating)
            {
                StandbyOffset = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.ReductionForStandbyHeating} K";
                EconomyOffset = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.ReductionForEcoHeating} K";

                StandbyAbsolute = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.SetpointStandbyHeatingAbsolute} °C";
                EconomoyAbsolute  = $"{Device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).ParaSetPointConfiguration.SetpointEconomyHeatingAbsolute} °C";
            }
        }
        private void DeviceRtcSetpointAndModeInfoReceived(object sender, RtcSetpointAndModeInfo e)
        {
            // Every controller tab receives every RTC event, so events for other channels are
            // dropped here.
            if (e.Channel != Channel)
            {
                return;
            }

            // CurrentRoomTemperature has an auto-property setter that raises no notification, so
            // the change is announced by hand.
            CurrentRoomTemperature = e.CurrentRoomTemperatureUserFriendly;
            OnPropertyChanged(nameof(CurrentRoomTemperature));
            // SetValue pushes the device's value into the editor. Writing back to the device
            // happens only through WriteValue.
            SetPointTemperature.SetValue(e.SetPointTemperature);
            OperatingModeProperties.OperatingMode = e.OperatingMode;
            // The mode is stored first and then used to decide whether the setpoint can be edited.
            SetpointEnabled = e.OperatingMode == OperatingMode.Comfort;
        }

        public EditableDoubleOutputViewModel SetPointTemperature { get; }

        /// <summary>
        /// The order matters. The channel chosen for refresh is set first, and StopMonitoring ends
        /// the previous tab's monitors before this channel's five are started. Actuating values are
        /// monitored for index 0 only.
        /// </summary>
        public override void OnEnter()
        {
            Device.CurrentlySelectedChannelForRefresh = Channel;
            Device.StopMonitoring();
            Device.StartMonitoringRtcSetPointAndMode(Channel);
            Device.StartMonitoringControlValues(Channel);
            Device.StartMonitoringSepointsConfiguration(Channel);
            Device.StartMonitoringControllerOverwrittenValues(Channel);
            Device.StartMonitoringActuatingValues(Channel, 0);
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            base.SetConfigurationMode(isConfigurationModeEnabled);
            IsEnabled = isConfigurationModeEnabled;
            ControlValuesProperties.PComponent.IsEnabled = isConfigurationModeEnabled;
            ControlValuesProperties.IComponent.IsEnabled = isConfigurationModeEnabled;
            SetPointTemperature.IsEnabled = isConfigurationModeEnabled;
        }
    }
}
