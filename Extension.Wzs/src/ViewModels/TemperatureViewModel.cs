/*
 * Shows the temperature channel with its threshold settings on the shared threshold-channel base
 * and brings up the temperature help page when entered. The full constructor takes one set of four
 * threshold labels and supplies it for both threshold sets, while the short one leaves labels to
 * the base. Both start with the sensor error hidden, label out-of-range readings as a sensor error
 * and enable the screen only when the channel is marked in use.
 */
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.Services;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Help;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.Localization;

namespace lanleLor.Wzs.ViewModels
{
    public class TemperatureViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        public TemperatureViewModel(byte channelNumber, string caption, string valueName, string thresholdValueLowerLimitLabel, string thresholdValueLowerLimitFallsBelowHeader, 
            string thresholdValueUpperLimitLabel, string thresholdValueUpperLimitExceedsHeader, IAnalogDeviceModel deviceModel, ServicesPack servicesPack, IHelpDisplayer helpDisplayer)
            : base(
                new ThresholdLabels()
                {
                    ThresholdValue1UpperLimitLabel = thresholdValueUpperLimitLabel,
                    ThresholdValue1UpperLimitExceedsHeader = thresholdValueUpperLimitExceedsHeader,
                    ThresholdValue1LowerLimitLabel = thresholdValueLowerLimitLabel,
                    ThresholdValue1LowerLimitFallsBelowHeader = thresholdValueLowerLimitFallsBelowHeader,
                    ThresholdValue2UpperLimitLabel = thresholdValueUpperLimitLabel,
                    ThresholdValue2UpperLimitExceedsHeader = thresholdValueUpperLimitExceedsHeader,
                    ThresholdValue2LowerLimitLabel = thresholdValueLowerLimitLabel,
                    ThresholdValue2LowerLimitFallsBelowHeader = thresholdValueLowerLimitFallsBelowHeader
                },
                channelNumber, caption, valueName, deviceModel, servicesPack, "")
        {
            SensorErrorVisibility = Visibility.Collapsed;
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "SensorError");
            HelpDisplayer = helpDisplayer;
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;            
        }

        /// <summary>
        /// Unlike the full constructor, this one takes no help displayer and does not set
        /// HelpDisplayer.
        /// </summary>
        public TemperatureViewModel(byte channelNumber, string caption, ServicesPack servicesPack, IAnalogDeviceModel deviceModel)
            : base(channelNumber, caption, servicesPack, deviceModel)
        {
            SensorErrorVisibility = Visibility.Collapsed;
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "SensorError");
            // A channelNumber past the last channel configuration makes ElementAt throw.
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            HelpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpTemperature_{0}.html"));
        }
    }
}
