/*
 * Presents one 0–10 V fan of a channel as a percentage editor with a status display. The
 * constructor looks up the channel's fan configuration and wires an integer editor: its writes are
 * scaled to a 0–255 byte and sent to the device, and its reset calls the device's ResetFanSpeed.
 * OnFanStatus then takes fan status messages, drops those for other channels or fans, and updates
 * the limitation labels, the override warning and the shown speed.
 */
using lanleLor.GUI.ViewModels;
using System;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Outputs;

namespace Extension.Hvac.ViewModels.Fans
{
    public class ContinuousFanControl : FanControlViewModel
    {
        private string _enabledFanRange = string.Empty;
        private readonly Fan10VConfiguration _fanConfiguration;
        private Status _fanSpeedOverwritten;

        public string EnabledFanRange
        {
            get { return _enabledFanRange; }
            private set { _enabledFanRange = value; OnPropertyChanged(nameof(EnabledFanRange)); }
        }

        public Status FanSpeedOverwritten
        {
            get { return _fanSpeedOverwritten; }
            private set { _fanSpeedOverwritten = value; OnPropertyChanged(nameof(FanSpeedOverwritten)); }
        }

        public EditableIntOutputViewModel Value { get; }

        public ContinuousFanControl(byte channel, byte fanIndex, IHvacDevice device,
            IDispatcherService dispatcherService) : base(channel, fanIndex)
        {
            // ElementAt throws if the channel index is past the configured channels, and the cast
            // throws if the channel's fan configuration is not a Fan10VConfiguration.
            _fanConfiguration = (Fan10VConfiguration)device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration;
            var editableOutputParams = new EditableOutputParams<int>
            {
                DefaultValue = 0,
                RefreshType = Refreshtype.OnShow,
                Range = new MinMax<int>(0, 100),
                Unit = "%",
                WriteValue = (int val) =>
                {
                    // Scales 0–100 % to 0–255, rounding half up, because the +50 adds half a step
                    // before the truncating cast: 50 % gives (12750 + 50) / 100 = 128, and 100 %
                    // gives 255.5, which truncates to 255.
                    byte finalValue = (byte)((val * 255d + 50d) / 100d);
                    device.SetFanSpeed(channel, fanIndex, finalValue);
                },
                ResetValue = () => device.ResetFanSpeed(channel, fanIndex)
            };
            var fanSpeedViewModel = new EditableIntOutputViewModel(editableOutputParams) { IsEnabled = true };
            Value = fanSpeedViewModel;
        }

        public override void OnFanStatus(FanStatus fanStatus)
        {
            if (Channel != fanStatus.Channel || FanIndex != fanStatus.FanIndex)
                return;

            base.OnFanStatus(fanStatus);
            Limitation = fanStatus.Limit1 || fanStatus.Limit2 || fanStatus.Limit3 ? Status.Alert : Status.Ok;

            // Limit1 wins over Limit2 and Limit3 when several are set. Each branch shows the
            // matching Limitations entry as "min% - max%", so the configuration must hold three
            // entries.
            if (fanStatus.Limit1)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 1";
                EnabledFanRange = $"{_fanConfiguration.Limitations[0].Item1}% - {_fanConfiguration.Limitations[0].Item2}%";
            }
            else if (fanStatus.Limit2)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 2";
                EnabledFanRange = $"{_fanConfiguration.Limitations[1].Item1}% - {_fanConfiguration.Limitations[1].Item2}%";
            }
            else if (fanStatus.Limit3)
            {
                EnabledLimitation = $"{LocalizableStrings.Messages["Limit"]} 3";
                EnabledFanRange = $"{_fanConfiguration.Limitations[2].Item1}% - {_fanConfiguration.Limitations[2].Item2}%";
            }
            else
            {
                EnabledLimitation = string.Empty;
                // With no limit active, the limitation label is cleared and the full range is
                // shown.
                EnabledFanRange = LocalizableStrings.Messages["Full"].ToString();
            }

            // mireRen mode marks the speed as overwritten with a warning; any other mode reads as
            // Ok.
            FanSpeedOverwritten = fanStatus.FanMode == Model.Enums.FanMode.mireRen ? Status.Warning : Status.Ok;
            // Converts the device byte back to percent: speed 128 gives 100 * 128 / 255 = 50.2,
            // which rounds to 50.
            var convertedFanSpeed = (int)Math.Round(100 * fanStatus.Speed / (double)byte.MaxValue);
            Value.SetValue(convertedFanSpeed);
        }
    }
}
