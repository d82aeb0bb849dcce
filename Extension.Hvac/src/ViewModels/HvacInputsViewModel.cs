/*
 * Abstract tab that lists the inputs of one channel. The constructor creates one child view model
 * per input, choosing the kind from that input's configured type. OnEnter stops the device's
 * current monitoring and starts monitoring each input that is not disabled. SetConfigurationMode
 * passes the editable state on to all children.
 */
using System;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration.Inputs;
using Extension.Hvac.ViewModels.Inputs;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels
{
    public abstract class HvacInputsViewModel : TabItemViewModelBase
    {
        private readonly IHvacDevice _device;

        public byte Channel { get; }

        public byte NumberOfInputs { get; }

        public ViewModelBase[] InputsViewModels { get; }

        protected HvacInputsViewModel(byte channel, byte numberOfInputs, IHvacDevice hvacDevice)
        {
            _device = hvacDevice;
            Channel = channel;
            NumberOfInputs = numberOfInputs;
            // The last letter in the caption is derived from numberOfInputs - 1, so the range ends
            // at the channel's final input.
            Caption = $"{LocalizableStrings.Messages["Inputs"]} a-{'a'.Offset(numberOfInputs-1)}";

            // Channel is assigned above before this line runs, because CreateInputViewModel passes
            // the Channel property to the children. A numberOfInputs of 0 produces an empty array.
            InputsViewModels = Enumerable.Range(0, numberOfInputs).Select(i => CreateInputViewModel(channel, (byte) i, hvacDevice, numberOfInputs)).ToArray();
        }

        /// <summary>
        /// Temperature inputs get their own view model. The four binary sensor kinds share one
        /// generic view model that receives the type. Rcu gets RcuViewModel, and every other type,
        /// including Disabled, gets a placeholder. ElementAt throws if the channel or the
        /// inputNumber is out of range.
        /// </summary>
        protected ViewModelBase CreateInputViewModel(byte channel, byte inputNumber, IHvacDevice device, int numberOfInputsPerChannel)
        {
            var configurationInput = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).InputConfigurations
                .ElementAt(inputNumber);
            switch (configurationInput.InputType)
            {
                case InputType.Temperature:
                    return new TemperatureInputViewModel(Channel, inputNumber, device, numberOfInputsPerChannel);
                case InputType.WindowContact:
                case InputType.DewPoint:
                case InputType.LevelSensor:
                case InputType.SwitchSensor:
                    return new GenericBinaryInputStatusViewModel(Channel, inputNumber, device, configurationInput.InputType, numberOfInputsPerChannel);
                case InputType.Rcu:
                    return new RcuViewModel(Channel, inputNumber, device, numberOfInputsPerChannel);
                default:
                    return new DisabledViewModel(channel, new[]{inputNumber}, LocalizableStrings.Messages["Input"].ToString(), (byte)numberOfInputsPerChannel);
            }
        }

        /// <summary>
        /// Monitoring is stopped before the refresh channel is set and the inputs are started. The
        /// byte counter i tracks each input's position because foreach gives no index, and it also
        /// advances past disabled inputs so the positions stay aligned.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _device.StopMonitoring();
            _device.CurrentlySelectedChannelForRefresh = Channel;
            var inputConfigurations = _device.DeviceConfiguration.ChannelsConfigurations.ElementAt(Channel).InputConfigurations;
            var i = (byte) 0;
            foreach (var inputConfiguration in inputConfigurations)
            {
                if (inputConfiguration.InputType != InputType.Disabled)
                {
                    _device.StartMonitoringInput(Channel, i);
                }

                i++;
            }
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            base.SetConfigurationMode(isConfigurationModeEnabled);
            // Null entries are skipped before the enabled state is set on each child.
            foreach (var ivm in InputsViewModels.Where(ivm => ivm != null))
            {
                ivm.IsEnabled = isConfigurationModeEnabled;
            }
        }
    }
}
