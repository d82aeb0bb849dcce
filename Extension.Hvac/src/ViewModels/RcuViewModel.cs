/*
 * Shows the state of a room control unit wired to one input of a channel. On each input status
 * event for that exact input, the raw bytes are decoded by RcuStatus into a setpoint adjustment
 * and a fan stage. The fan stage is then spread over five boolean properties that can be bound to
 * a group of selectors.
 */
using System.Windows;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;

namespace Extension.Hvac.ViewModels
{
    public class RcuViewModel : ViewModelBase
    {
        public IHvacDevice Device { get; }
        /// <summary>
        /// Visible only when the device reports fans, and fixed for the life of this instance.
        /// </summary>
        public Visibility FanControlVisibility { get; }
        public byte Channel { get; }
        public byte InputIndex { get; }

        /// <summary>
        /// After each event at most one of the five selection flags is true. If the fan stage
        /// matches none of the five stages, all of them are false.
        /// </summary>
        private bool _autoSelected;
        private bool _speed0Selected;
        private bool _speed1Selected;
        private bool _speed2Selected;
        private bool _speed3Selected;
        private string _setpointAdjustement;

        public bool AutoSelected
        {
            get => _autoSelected;
            private set
            {
                _autoSelected = value;
                OnPropertyChanged(nameof(AutoSelected));
            }
        }

        public bool Speed0Selected
        {
            get => _speed0Selected;
            private set
            {
                _speed0Selected = value;
                OnPropertyChanged(nameof(Speed0Selected));
            }
        }

        public bool Speed1Selected
        {
            get => _speed1Selected;
            private set
            {
                _speed1Selected = value;
                OnPropertyChanged(nameof(Speed1Selected));
            }
        }

        public bool Speed2Selected
        {
            get => _speed2Selected;
            private set
            {
                _speed2Selected = value;
                OnPropertyChanged(nameof(Speed2Selected));
            }
        }

        public bool Speed3Selected
        {
            get => _speed3Selected;
            private set
            {
                _speed3Selected = value;
                OnPropertyChanged(nameof(Speed3Selected));
            }
        }

        public string SetpointAdjustement
        {
            get => _setpointAdjustement;
            private set
            {
                _setpointAdjustement = value;
                OnPropertyChanged(nameof(SetpointAdjustement));
            }
        }

        public RcuViewModel(byte channel, byte inputIndex, IHvacDevice device, int numberOfInputsPerChannel)
        {
            FanControlVisibility = device.HasFans ? Visibility.Visible : Visibility.Collapsed;
            Channel = channel;
            InputIndex = inputIndex;
            // The caption letter is offset by channel * numberOfInputsPerChannel + inputIndex. For
            // example, channel 1 with 5 inputs per channel and input 2 gives an offset of 7.
            Caption = $"{LocalizableStrings.Messages["Input"]} {'a'.Offset(channel*numberOfInputsPerChannel+inputIndex)}: RCU";
            Device = device;
            Device.InputStatusReceived += DeviceInputStatusReceived;
        }

        private void DeviceInputStatusReceived(object sender, InputStatus e)
        {
            // Both the channel and the input index must match, since every input on the device
            // raises InputStatusReceived.
            if (e.Channel != Channel || e.InputIndex != InputIndex)
            {
                return;
            }

            // RawData is handed to RcuStatus unchecked; any length or null handling is left to
            // RcuStatus.
            var rcuStatus = new RcuStatus(e.RawData);
            SetpointAdjustement = $"{rcuStatus.SetpointAdjustement} K";
            // All five flags are reassigned on every event, so the previously selected stage is
            // cleared without a separate reset.
            AutoSelected = rcuStatus.FanStage == RcuFanStage.Auto;
            Speed0Selected = rcuStatus.FanStage == RcuFanStage.Off;
            Speed1Selected = rcuStatus.FanStage == RcuFanStage.Stage1;
            Speed2Selected = rcuStatus.FanStage == RcuFanStage.Stage2;
            Speed3Selected = rcuStatus.FanStage == RcuFanStage.Stage3;
        }
    }
}
