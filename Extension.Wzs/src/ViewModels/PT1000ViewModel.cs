/*
 * Shows the PT1000 sensor channel with its threshold settings on top of the shared
 * threshold-channel base. Three constructors cover one threshold set, two threshold sets, or the
 * base's own defaults. Every one of them finishes in Initialize, so the out-of-range text, help
 * displayer and enabled state are set the same way whichever is used. Entering the screen runs the
 * base's enter logic first and then shows the PT1000 help page.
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
    public class PT1000ViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        /// <summary>
        /// With one set of labels, the same four strings are passed for threshold 1 and threshold
        /// 2, so both sets show identical wording.
        /// </summary>
        public PT1000ViewModel(byte channelNumber, string caption, string valueName, string thresholdValueLowerLimitLabel, string thresholdValueLowerLimitFallsBelowHeader, 
            string thresholdValueUpperLimitLabel, string thresholdValueUpperLimitExceedsHeader, IAnalogDeviceModel deviceModel, ServicesPack servicesPack, IHelpDisplayer helpDisplayer) : 
            base(new ThresholdLabels(thresholdValueLowerLimitLabel, thresholdValueLowerLimitFallsBelowHeader, thresholdValueUpperLimitLabel, thresholdValueUpperLimitExceedsHeader,
                thresholdValueLowerLimitLabel, thresholdValueLowerLimitFallsBelowHeader, thresholdValueUpperLimitLabel, thresholdValueUpperLimitExceedsHeader),
                channelNumber, caption, valueName, deviceModel, servicesPack, "")
        {
            Initialize(helpDisplayer, deviceModel, channelNumber);
        }

        /// <summary>
        /// Each threshold set gets its own labels, passed threshold 1 first and then threshold 2,
        /// each in the order lower label, falls-below header, upper label, exceeds header.
        /// </summary>
        public PT1000ViewModel(byte channelNumber, string caption, string valueName, string thresholdValue1LowerLimitLabel, string thresholdValue1LowerLimitFallsBelowHeader, 
            string thresholdValue1UpperLimitLabel, string thresholdValue1UpperLimitExceedsHeader, string thresholdValue2LowerLimitLabel, string thresholdValue2LowerLimitFallsBelowHeader, 
            string thresholdValue2UpperLimitLabel, string thresholdValue2UpperLimitExceedsHeader, IAnalogDeviceModel deviceModel, ServicesPack servicesPack, IHelpDisplayer helpDisplayer)
            : base(new ThresholdLabels(thresholdValue1LowerLimitLabel, thresholdValue1LowerLimitFallsBelowHeader, thresholdValue1UpperLimitLabel, thresholdValue1UpperLimitExceedsHeader,
                thresholdValue2LowerLimitLabel, thresholdValue2LowerLimitFallsBelowHeader, thresholdValue2UpperLimitLabel, thresholdValue2UpperLimitExceedsHeader),
                channelNumber, caption, valueName, deviceModel, servicesPack, "")
        {
            Initialize(helpDisplayer, deviceModel, channelNumber);
        }

        public PT1000ViewModel(byte channelNumber, string caption, ServicesPack servicesPack, IAnalogDeviceModel deviceModel, IHelpDisplayer helpDisplayer)
            : base(channelNumber, caption, servicesPack, deviceModel)
        {
            Initialize(helpDisplayer, deviceModel, channelNumber);
        }

        private void Initialize(IHelpDisplayer helpDisplayer, IAnalogDeviceModel deviceModel, byte channelNumber)
        {
            // Unlike the rain, temperature and wind speed screens, PT1000 uses the "OutOfRange"
            // text rather than "SensorError".
            OutOfRangeLabel = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "OutOfRange");
            HelpDisplayer = helpDisplayer;
            // channelNumber indexes the device's channel configurations directly. Only
            // ChannelInUse Yes enables the screen, and a number past the last configuration makes
            // ElementAt throw.
            IsEnabled = deviceModel.ChannelsConfigurations.ElementAt(channelNumber).ChannelInUse == AnalogNoYes.Yes;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            HelpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpPT1000_{0}.html"));
        }
    }
}
