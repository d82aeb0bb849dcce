/*
 * Shared base for fan output view models. The constructor builds a caption from the output letters
 * and the derived class's fan type, reads the channel's operating mode from the device
 * configuration, and subscribes to the device's fan status event. Incoming statuses are filtered
 * by channel and fan index and then handed to the FanControlViewModel that the derived class sets.
 * Dispose removes the subscription so the device stops holding this view model.
 */
using System;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels.Fans
{
    public abstract class FanViewModelBase : ViewModelBase
    {
        public byte Channel { get; }
        public byte FanIndex { get; }
        public FanControlViewModel FanControlViewModel { get; protected set; }

        public FanOperatingMode FanOperatingMode { get; }
        public string FanOperatingModeRendered { get; }

        protected readonly IHvacDevice Device;

        protected abstract string GetCaption();

        protected FanViewModelBase(byte channel, byte fanIndex, IHvacDevice device, byte[] outputs)
        {
            Channel = channel;
            FanIndex = fanIndex;
            Device = device;

            // Outputs must not be empty, because Min and Max throw on an empty sequence. A single
            // output shows one letter, and several show a range, e.g. outputs {2,0,1} render as
            // Offset(0)..Offset(2) from 'A'.
            var output = outputs.Length == 1
                ? 'A'.Offset(outputs.ElementAt(0)).ToString()
                : $"{'A'.Offset(outputs.Min())}..{'A'.Offset(outputs.Max())}";

            Device.FanStatusReceived += DeviceFanStatusReceived;

            // This read sits outside the try, so a channel beyond the configured channels makes
            // ElementAt throw out of the constructor.
            FanOperatingMode = device.DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).FanConfiguration.FanOperatingMode;
            // A failing localization lookup is only logged, which leaves Caption or
            // FanOperatingModeRendered unset but still completes construction.
            try
            {
                Caption = $"{LocalizableStrings.Messages["Output"]} {output}: {GetCaption()}";
                FanOperatingModeRendered = LocalizableStrings.Messages[FanOperatingMode.ToString()]?.ToString();
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogError("Failed to initialize FanViewModel. Reason: " + ex.Message);
            }
        }

        private void DeviceFanStatusReceived(object sender, FanStatus fanStatus)
        {
            // The device raises one event for every fan, so each view model keeps only statuses
            // for its own channel and fan index.
            if (Channel != fanStatus.Channel || FanIndex != fanStatus.FanIndex)
            {
                return;
            }

            // FanControlViewModel is assigned in the derived constructor after the subscription
            // above, so a status that arrives before then is dropped by the null check.
            FanControlViewModel?.OnFanStatus(fanStatus);
        }

        public override void Dispose()
        {
            base.Dispose();
            Device.FanStatusReceived -= DeviceFanStatusReceived;
        }
    }
}
