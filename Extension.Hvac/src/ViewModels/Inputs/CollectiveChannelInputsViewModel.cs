/*
 * Builds the input tiles of one channel from the device configuration. Temperature inputs and
 * binary or switch-sensor inputs get live view models, and every other input type becomes a
 * disabled placeholder with its own caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class CollectiveChannelInputsViewModel : ViewModelBase
    {
        private readonly IHvacDevice _device;
        public byte Channel { get; }

        public IEnumerable<ViewModelBase> Inputs { get; }

        public byte NumberOfColumns { get; set; } = 1;

        public CollectiveChannelInputsViewModel(byte channelIndex, IHvacDevice device, IHvacChannelConfiguration channelConfiguration)
        {
            _device = device;
            Channel = channelIndex;
            // The inputs come from the device configuration at channelIndex, and ElementAt throws
            // if that index is out of range. ToArray runs Create once, so later enumerations of
            // Inputs return the same view models instead of building new ones.
            Inputs = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channelIndex).InputConfigurations
                .Select(ic => Create(ic)).ToArray();
        }

        private ViewModelBase Create(Model.Configuration.Inputs.InputConfiguration ic)
        {
            string leadingChannelDescriptor = string.Empty;
            if (_device.DeviceConfiguration.ChannelsConfigurations.Count() > 1)
            {
                // The channel prefix is added only when the device has more than one channel.
                leadingChannelDescriptor = $"{lanleLor.Base.Localization.LocalizableStrings.Instance["Channel"]} {'A'.Offset(Channel)} - ";
            }

            // The input letter counts five inputs per channel, the same 5 passed to the live view
            // models below, so channel 1 input 2 is offset 7 from 'a'. Only the disabled
            // placeholder uses this caption.
            var inputCaption = $"{leadingChannelDescriptor}{LocalizableStrings.Messages["Input"]} {'a'.Offset(ic.InputIndex + 5*Channel)}";
            if (ic.InputType == InputType.Temperature || ic.InputType == InputType.TemperatureFromExternalSource)
            {
                return new TemperatureInputViewModel(Channel, ic.InputIndex, _device, 5);
            }

            if (ic.InputType == InputType.BinaryInput || ic.InputType == InputType.SwitchSensor)
            {
                return new GenericBinaryInputStatusViewModel(Channel, ic.InputIndex, _device, ic.InputType, 5);
            }

            return new DisabledViewModel(new[] { ic.InputIndex }, string.Empty) { Caption = inputCaption };
        }
    }
}
