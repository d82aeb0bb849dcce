/*
 * Shows the rain on/off input without thresholds and labels its value with the contact condition.
 * Entering the tab clears communication, schedules a refresh for this channel and opens the rain
 * help page.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.Interfaces;
using lanleLor.AnalogDevice.ViewModels;

using lanleLor.Wss.Model;

using lanleLor.Wss.Localization;

namespace lanleLor.Wss.ViewModels
{
    public class WssInputRainSensorViewModel : ChannelWithBorderViewModel
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public WssInputRainSensorViewModel(IWssDevice model, ChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, model)
        {
            _helpDisplayer = helpDisplayer;
            IsEnabled = true;
            // CreateViewModel overwrites this caption with the input caption after construction.
            Caption = LocalizableStrings.Messages["RainSensor"].ToString();
            ValueName = LocalizableStrings.Messages["RainIfContactIs"].ToString();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Device.ClearCommunication();
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource(@"lanleLor.Wss.Help.WssHelpRain_{0}.html"));
        }
    }
}
