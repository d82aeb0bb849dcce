/*
 * Shows the rain channel, which has no thresholds, and brings up the rain help page when entered.
 */
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Help;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.ViewModels
{
    public class RainViewModel : ChannelWithBorderViewModel
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public RainViewModel(byte channelNumber, IAnalogDeviceValueSetter analogDeviceValveValueSetter, IAnalogDeviceModel deviceModel, IHelpDisplayer helpDisplayer) : base(channelNumber, analogDeviceValveValueSetter, deviceModel)
        {
            // Out-of-range readings are labelled as a sensor error, and the error indicator starts
            // hidden.
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "SensorError");
            SensorErrorVisibility = Visibility.Collapsed;
            _helpDisplayer = helpDisplayer;
            // The screen is enabled only when the channel configuration at channelNumber is marked
            // in use.
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;
        }

        public override void OnEnter()
        {
            // The base enter logic runs before the help page is shown.
            base.OnEnter();
            _helpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpRain_{0}.html"));
        }
    }
}
