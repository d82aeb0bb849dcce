/*
 * Tab listing the inputs of every channel, one CollectiveChannelInputsViewModel per configured
 * channel. Configuration mode enables or disables the tab and every input tile together. Entering
 * the tab resets device monitoring to only the inputs that are in use.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class CollectiveInputsViewModel : TabItemViewModelBase
    {
        private readonly IHvacDevice _device;
        
        public IEnumerable<CollectiveChannelInputsViewModel> Channels { get; }

        public CollectiveInputsViewModel(IHvacDevice device, byte numberOfColumnsPerChannel = 1)
        {
            _device = device;
            Caption = LocalizableStrings.Messages["Inputs"].ToString();
            // The position from Select becomes the channel byte, and ToList keeps the same view
            // models for later enumerations.
            Channels = device.DeviceConfiguration.ChannelsConfigurations.Select((cc, index) =>
                new CollectiveChannelInputsViewModel((byte)index, device, cc) { NumberOfColumns =  numberOfColumnsPerChannel}).ToList();
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            base.SetConfigurationMode(isConfigurationModeEnabled);
            IsEnabled = isConfigurationModeEnabled;
            Channels.ForEach(ch => ch.Inputs.ForEach(chInp => chInp.IsEnabled = isConfigurationModeEnabled));
        }

        public override void OnEnter()
        {
            // Clears whatever was being monitored before, so only this tab's inputs are polled.
            _device.StopMonitoring();
            byte chIndex = 0;
            // The counters advance for every input, disabled or not, so the indices sent to the
            // device match each input's position in the configuration.
            foreach (var channelConfiguration in _device.DeviceConfiguration.ChannelsConfigurations)
            {
                byte inputIndex = 0;
                foreach (var inputConfiguration in channelConfiguration.InputConfigurations)
                {
                    if (inputConfiguration.InputType != Model.InputType.Disabled) // don't monitor not used Inputs
                    {
                        _device.StartMonitoringInput(chIndex, inputIndex);
                    }
                    ++inputIndex;
                }
                ++chIndex;
            }
        }
    }
}
