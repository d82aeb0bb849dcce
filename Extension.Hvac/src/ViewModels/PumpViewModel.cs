/*
 * Shows and controls one pump of a channel. Its commands switch the pump on or off or reset it
 * through the device, with the channel and pump index captured when the view model is built. Three
 * device events are subscribed. Pump value events update the pump status and overwritten flags.
 * Input status events update the status of inputs c, d and e. Those three inputs sit at positions
 * 2, 3 and 4 of the channel and are shown only when configured as binary inputs.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using InputType = Extension.Hvac.Model.InputType;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;
using Extension.Hvac.Interfaces;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels
{
    public class PumpViewModel : ViewModelBase
    {
        public byte Channel { get; }

        public byte PumpIndex { get; }

        /// <summary>
        /// The backing fields below hold Status values that the event handlers set and that the
        /// bound properties expose.
        /// </summary>
        private Status _valueOverwritten;
        private Status _pumpStatus;
        private Status _inputCStatus;
        private Status _inputDStatus;
        private Status _inputEStatus;

        public Status ValueOverwritten
        {
            get { return _valueOverwritten; }
            private set
            {
                _valueOverwritten = value;
                OnPropertyChanged(nameof(ValueOverwritten));
            }
        }

        public Status PumpStatus
        {
            get { return _pumpStatus; }
            private set
            {
                _pumpStatus = value;
                OnPropertyChanged(nameof(PumpStatus));
            }
        }

        public string InputCDescription { get; }

        public string InputDDescription { get; }

        public string InputEDescription { get; }

        public Visibility InputCVisibility { get; }

        public Visibility InputDVisibility { get; }

        public Visibility InputEVisibility { get; }

        public Status InputCStatus
        {
            get { return _inputCStatus; }
            private set
            {
                _inputCStatus = value;
                OnPropertyChanged(nameof(InputCStatus));
            }
        }

        public Status InputDStatus
        {
            get { return _inputDStatus; }
            private set {
                _inputDStatus = value;
                OnPropertyChanged(nameof(InputDStatus));
            }
        }

        public Status InputEStatus
        {
            get { return _inputEStatus; }
            private set
            {
                _inputEStatus = value;
                OnPropertyChanged(nameof(InputEStatus));
            }
        }

        public ICommand SwitchOn { get; }

        public ICommand SwitchOff { get; }

        public ICommand Cancel { get; }

        /// <summary>
        /// The caption is supplied by the caller, and every other value comes from the device and
        /// its configuration.
        /// </summary>
        public PumpViewModel(string caption, byte channel, byte pumpIndex, IHvacDevice device)
        {
            Caption = caption;
            Channel = channel;
            PumpIndex = pumpIndex;
            
            // The lambdas capture the constructor parameters, so each command always targets the
            // pump this instance was built for.
            SwitchOn = new DelegateBasedCommand(() => { device.SwitchPump(channel, pumpIndex, true); });
            SwitchOff = new DelegateBasedCommand(() => { device.SwitchPump(channel, pumpIndex, false); });
            Cancel = new DelegateBasedCommand(() => { device.ResetPump(channel, pumpIndex); });

            device.PumpValueReceived += DevicePumpValueReceived;
            device.PumpStatusReceived += DevicePumpStatusReceived;
            device.InputStatusReceived += DeviceInputStatusReceived;

            // The letter offset grows by five for each channel, so c, d and e name positions 2, 3
            // and 4 within each channel's block of five inputs. For example, channel 1 shifts each
            // letter by 5.
            InputCDescription = string.Format(LocalizableStrings.Messages["InputCDescription"].ToString(), 'c'.Offset(channel*5));
            InputDDescription = string.Format(LocalizableStrings.Messages["InputDDescription"].ToString(), 'd'.Offset(channel*5));
            InputEDescription = string.Format(LocalizableStrings.Messages["InputEDescription"].ToString(), 'e'.Offset(channel * 5));

            // If ChannelsConfigurations is null, the ?. chain yields null, which never equals
            // BinaryInput, so the input is Collapsed. If it is present, ElementAt(2), ElementAt(3)
            // and ElementAt(4) require at least five input configurations for the channel.
            InputCVisibility = device.DeviceConfiguration.ChannelsConfigurations
                ?.ElementAt(channel).InputConfigurations.ElementAt(2).InputType == InputType.BinaryInput ? Visibility.Visible : Visibility.Collapsed;
            InputDVisibility = device.DeviceConfiguration.ChannelsConfigurations
                ?.ElementAt(channel).InputConfigurations.ElementAt(3).InputType == InputType.BinaryInput ? Visibility.Visible : Visibility.Collapsed;
            InputEVisibility = device.DeviceConfiguration.ChannelsConfigurations
                ?.ElementAt(channel).InputConfigurations.ElementAt(4).InputType == InputType.BinaryInput ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The handler filters only by channel; the input index then picks which status to update,
        /// and any index other than 2, 3 or 4 is ignored.
        /// </summary>
        private void DeviceInputStatusReceived(object sender, InputStatus e)
        {
            if (e.Channel != Channel)
            {
                return;
            }

            // Only payloads of exactly two bytes are used, and only the first byte is read as the
            // status.
            if (e.RawData == null || e.RawData.Length != 2)
            {
                return;
            }

            var status = e.RawData[0];
            switch (e.InputIndex)
            {
                case 2:
                    // For input C a non-zero status maps to Disabled, while inputs D and E map a
                    // non-zero status to Changed. Zero maps to Ok for all three.
                    InputCStatus = status == 0 ? Status.Ok : Status.Disabled;
                    break;
                case 3:
                    InputDStatus = status == 0 ? Status.Ok : Status.Changed;
                    break;
                case 4:
                    InputEStatus = status == 0 ? Status.Ok : Status.Changed;
                    break;
            }
        }

        private void DevicePumpValueReceived(object sender, PumpValueReceivedEventArgs e)
        {
            // Both the channel and the pump index must match, because every pump on the device
            // raises the same event.
            if (e.Channel != Channel || e.PumpIndex != PumpIndex)
            {
                return;
            }

            // A true PumpStatus is shown as Disabled and false as Ok. ValueOverwritten uses
            // Changed for true.
            PumpStatus = e.PumpStatus ? Status.Disabled : Status.Ok;
            ValueOverwritten = e.ValueOverwritten ? Status.Changed : Status.Ok;
        }

        private void DevicePumpStatusReceived(object sender, PumpStatusReceivedEventArgs e)
        {
            if (e.Channel != Channel)
            {
                return;
            }
        }
    }
}
