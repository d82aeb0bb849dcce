/*
 * Outputs tab of one channel. The constructor lays out the tiles in a fixed order: one per
 * configured valve, then the fan if hasFan is set, then the enabled relays. Each tile is a live or
 * a disabled view model, chosen from its configuration. The relay output index depends on the fan
 * type and also sets the caption's last letter. Entering the tab points device refresh at this
 * channel and replaces monitoring with a fixed set of monitors for it.
 */
using Extension.Hvac.ViewModels.Fans;
using Extension.Hvac.ViewModels.Valves;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Utils;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.ViewModels.Outputs
{
    public class OutputsViewModel : TabItemViewModelBase
    {
        private readonly IHvacDevice _device;
        private readonly IDispatcherService _dispatcherService;
        private readonly int _relayOutputIndex;

        public ViewModelBase[] OutputsViewModels { get; }

        public byte Channel { get; }

        public OutputsViewModel(byte channel, IHvacDevice device, IDispatcherService dispatcherService, bool hasFan = true)
        {
            Channel = channel;
            _device = device;
            _dispatcherService = dispatcherService;

            var outputsViewModels = new List<ViewModelBase>();
            // Each valve's position serves as both its valve index and its single output number.
            byte valveCounter = 0;

            foreach (var valveConfiguration in device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).ValvesConfigurations.ValvesConfigurations)
            {
                outputsViewModels.Add(CreateValveViewModel(channel, valveCounter, valveConfiguration, new[] { valveCounter }));
                ++valveCounter;
            }

            // The fan is given outputs 2, 3 and 4 from Enumerable.Range(2, 3); a continuous fan
            // keeps only output 2.
            if (hasFan)
                outputsViewModels.Add(CreateFanViewModel(channel, 0, device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration, Enumerable.Range(2, 3).Select(i => (byte)i))); 

            // Must be set before the relays are created, because CreateRelayViewModel reads it. A
            // continuous fan puts the relay at 3 and other fan types at 5, so the caption ends at
            // the letter offset 2 or 4 from 'A'. The fan configuration is read here even when
            // hasFan is false.
            _relayOutputIndex = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration.FanType != FanType.Continuous ? 5 : 3;
            Caption = $"{LocalizableStrings.Messages["Outputs"]} A-{'A'.Offset(_relayOutputIndex - 1)}";

            // Only enabled relays are kept, but each keeps its original position rIt, so gaps in
            // the configuration stay as gaps in the relay indices.
            outputsViewModels.AddRange(device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).RelaysConfigurations
                .Select((rConf, rIt) => new { rConf, rIt }).Where(r => r.rConf.IsEnabled).Select(
                    r => CreateRelayViewModel(channel, (byte)r.rIt, r.rConf, (byte)(5 + r.rIt))).ToArray()
                );

            OutputsViewModels = outputsViewModels.ToArray();
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            base.SetConfigurationMode(isConfigurationModeEnabled);
            // Null entries are skipped.
            foreach (var ovm in OutputsViewModels.Where(ovm => ovm != null))
            {
                ovm.IsEnabled = isConfigurationModeEnabled;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Stops the monitoring started by other tabs before starting this tab's set. Valves 0
            // and 1 are always requested, whatever the configured valve count.
            _device.CurrentlySelectedChannelForRefresh = Channel;
            _device.StopMonitoring();
            _device.StartMonitoringSwitchOutput(Channel, 0);
            _device.StartMonitoringFan(Channel, 0);
            _device.StartMonitoringValve(Channel, 0);
            _device.StartMonitoringValve(Channel, 1);
            _device.StartMonitoringActuatingValues(Channel, 0);
            _device.StartMonitoringRtcSetPointAndMode(Channel);
        }

        private ViewModelBase CreateValveViewModel(byte channel, byte valveIndex,
            IValveConfiguration valveConfiguration, IEnumerable<byte> outputs)
        {
            // Disabled valves, and any valve type other than PWM or 0–10 V, fall back to a
            // disabled tile over the same outputs.
            if (!valveConfiguration.IsEnabled)
            {
                return new DisabledViewModel(outputs, LocalizableStrings.Messages["Output"].ToString());
            }

            if (valveConfiguration.GeneralValveType == GeneralValveType.Pwm)
            {
                return new ValvePwmViewModel(channel, valveIndex, _device, outputs);
            }

            if (valveConfiguration.GeneralValveType == GeneralValveType.Valve010V)
            {
                return new Valve010ViewModel(channel, valveIndex, _device, outputs);
            }

            return new DisabledViewModel(outputs, LocalizableStrings.Messages["Output"].ToString());
        }

        private ViewModelBase CreateFanViewModel(byte channel, byte fanIndex, IFanConfiguration fanConfiguration,
            IEnumerable<byte> outputs)
        {
            if (fanConfiguration.FanType == FanType.MultiLevel)
            {
                return new MultipleStageFanViewModel(channel, fanIndex, outputs, _device);
            }

            if (fanConfiguration.FanType == FanType.Continuous)
            {
                return new ContinousFanViewModel(channel, fanIndex, outputs.Take(1), _device, _dispatcherService);
            }

            return new DisabledViewModel(outputs, LocalizableStrings.Messages["Output"].ToString());
        }

        private ViewModelBase CreateRelayViewModel(byte channel, byte relayIndex,
            RelayOutputConfiguration relayOutputConfiguration, byte output)
        {
            if (!relayOutputConfiguration.IsEnabled)
            {
                return new DisabledViewModel(new[] { output }, LocalizableStrings.Messages["Output"].ToString());
            }

            // Every relay is given the shared _relayOutputIndex, not its own output number.
            return new RelayOutputViewModel(channel, relayIndex, (byte) _relayOutputIndex, _device);
        }
    }
}
