/*
 * Shows an input used for other sensors, with two thresholds, a value label and visible custom
 * sensor data. Entering the tab clears communication, schedules a data refresh for this channel
 * and shows the other-sensors help page.
 */
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public class WssInputOtherSensorsViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public WssInputOtherSensorsViewModel(IWssDevice model, ChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, LocalizableStrings.Messages["OtherSensors"].ToString(), model)
        {
            _helpDisplayer = helpDisplayer;
            IsEnabled = true;
            ValueName = LocalizableStrings.Messages["Value"].ToString();
            CustomData = new SensorsCustomDataViewModel(model, channelConfiguration.ChannelNumber);
            CustomDataVisibility = Visibility.Visible;
            // Thresholds must hold at least two entries, because ElementAt throws
            // ArgumentOutOfRangeException for a missing index.
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds.ElementAt(0), 0);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds.ElementAt(1), 1);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Communication is cleared before the refresh is scheduled, so the clearing does not
            // drop the new refresh.
            Device.ClearCommunication();
            Device.ScheduleAnalogInputDataRefresh(ChannelConfiguration.ChannelNumber);
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource(@"lanleLor.Wss.Help.WssHelpOtherSensors_{0}.html"));
        }
    }
}
