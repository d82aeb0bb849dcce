/*
 * Shared base for input view models. It stores the device, channel and input index, builds the
 * caption, and exposes a change-notifying ValueOverwritten status that subclasses set from device
 * messages.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Inputs
{
    public abstract class InputViewModelBase : ViewModelBase
    {
        protected readonly IHvacDevice Device;

        private Status _valueOverwritten;
        public byte Channel { get; }
        public byte InputIndex { get; }
        public Status ValueOverwritten
        {
            get { return _valueOverwritten; }
            protected set
            {
                _valueOverwritten = value;
                OnPropertyChanged(nameof(ValueOverwritten));
            }
        }

        protected InputViewModelBase(byte channel, byte index, IHvacDevice device, string renderedInputType, int numberOfInputsPerChannel)
        {
            Device = device;
            Channel = channel;
            InputIndex = index;
            // Input letters run on across channels: with 5 inputs per channel, channel 1 input 2
            // is offset 7 from 'a'.
            Caption = $"{LocalizableStrings.Messages["Input"]} {'a'.Offset(numberOfInputsPerChannel * channel + index)}: {renderedInputType}";
        }
    }
}
