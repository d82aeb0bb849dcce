/*
 * Represents one relay output of a channel. Its commands switch or reset the relay through the
 * device, and its relay type label is read from configuration when the view model is built. Switch
 * status events for the same channel and relay update the status and overwritten flags. Dispose
 * detaches the event handler.
 */
using System.Linq;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.ViewModels
{
    public class RelayOutputViewModel : ViewModelBase
    {
        private readonly IHvacDevice _device;
        public byte Channel { get; }
        public byte SwitchIndex { get; }

        public ICommand SwitchOn { get; }
        public ICommand SwitchOff { get; }
        public ICommand Reset { get; }

        private Status _switchStatus;
        /// <summary>
        /// Unlike ValueOverwritten, this setter is public, so bound code can also assign it; device
        /// events overwrite it on the next update.
        /// </summary>
        public Status SwitchStatus
        {
            get => _switchStatus;
            set
            {
                _switchStatus = value;
                OnPropertyChanged(nameof(SwitchStatus));
            }
        }

        private Status _relayValueOverwritten;
        public Status ValueOverwritten
        {
            get => _relayValueOverwritten;
            private set
            {
                _relayValueOverwritten = value;
                OnPropertyChanged(nameof(ValueOverwritten));
            }
        }

        public string RelayType { get; }

        /// <summary>
        /// relayIndex addresses both the device relay and its configuration entry, while
        /// outputIndex only chooses the caption letter.
        /// </summary>
        public RelayOutputViewModel(byte channel, byte relayIndex, byte outputIndex, IHvacDevice device)
        {
            Channel = channel;
            SwitchIndex = relayIndex;
            _device = device;
            Caption = $"{LocalizableStrings.Messages["Output"]} {'A'.Offset(outputIndex)}";
            SwitchOn = new DelegateBasedCommand(() => { device.SwitchOutput(channel, relayIndex, true); });
            SwitchOff = new DelegateBasedCommand(() => { device.SwitchOutput(channel, relayIndex, false); });
            Reset = new DelegateBasedCommand(() => { device.ResetOutput(channel, relayIndex); });

            var relayConfiguration =
                device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).RelaysConfigurations.ElementAt(relayIndex);
            // The relay type enum's name is used as the localization key, so every RelayType value
            // needs a matching entry in Messages.
            RelayType = LocalizableStrings.Messages[relayConfiguration.RelayType.ToString()].ToString();
            _device.SwitchStatusReceived += DeviceSwitchStatusReceived;
        }

        private void DeviceSwitchStatusReceived(object sender, SwitchStatus e)
        {
            if( Channel != e.Channel || SwitchIndex != e.SwitchIndex)
            {
                return;
            }

            // A raw status of 1 is shown as Disabled, and every other value as Ok.
            SwitchStatus = e.Status == 1 ? Status.Disabled : Status.Ok;
            ValueOverwritten = e.ValueOverwritten ? Status.Changed : Status.Ok;
        }

        /// <summary>
        /// Removing the handler stops the device from calling into, and keeping alive, this view
        /// model after it is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _device.SwitchStatusReceived -= DeviceSwitchStatusReceived;
        }
    }
}
