/*
 * Shows the wind speed channel with its threshold settings on the shared threshold-channel base
 * and brings up the wind speed help page when entered. The full constructor reuses one set of four
 * threshold labels for both threshold sets and stores the help displayer. The short one leaves
 * labels to the base and takes no help displayer. Out-of-range readings are labelled as a sensor
 * error, and the screen is enabled only when its channel is marked in use.
 */
using System.Linq;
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
    public class WindSpeedSensorViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        public WindSpeedSensorViewModel(byte channelNumber, string caption, string valueName, string thresholdValueLowerLimitLabel, string thresholdValueLowerLimitFallsBelowHeader, 
            string thresholdValueUpperLimitLabel, string thresholdValueUpperLimitExceedsHeader, IAnalogDeviceModel deviceModel, ServicesPack servicesPack, IHelpDisplayer helpDisplayer) 
            : base(new ThresholdLabels(thresholdValueLowerLimitLabel, thresholdValueLowerLimitFallsBelowHeader, thresholdValueUpperLimitLabel, thresholdValueUpperLimitExceedsHeader,
                thresholdValueLowerLimitLabel, thresholdValueLowerLimitFallsBelowHeader, thresholdValueUpperLimitLabel, thresholdValueUpperLimitExceedsHeader), 
                channelNumber, caption, valueName, deviceModel, servicesPack, "")
        {
            // Unlike the rain and temperature screens, this one does not set
            // SensorErrorVisibility, so it keeps whatever value the base gives it.
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "SensorError");
            HelpDisplayer = helpDisplayer;
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;
        }

        public WindSpeedSensorViewModel(byte channelNumber, string caption, ServicesPack servicesPack, IAnalogDeviceModel deviceModel)
            : base(channelNumber, caption, servicesPack, deviceModel)
        {
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "SensorError");
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;            
        }
        
        public override void OnEnter()
        {
            base.OnEnter();
            HelpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpWindSpeed_{0}.html"));
        }
    }
}
