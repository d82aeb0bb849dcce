/*
 * Shows the rain-amount input with two thresholds and a pulse value label. Entering the tab clears
 * communication, schedules a refresh for this channel and opens the rainfall-gauge help.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Wss.Model;
using lanleLor.Wss.Localization;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public class WssInputRainfallGaugeViewModel : ChannelWithThresholdsWithBorderViewModel
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public WssInputRainfallGaugeViewModel(IWssDevice model, ChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, LocalizableStrings.Messages["RainfallGauge"].ToString(), model)
        {
            _helpDisplayer = helpDisplayer;
            IsEnabled = true;
            // CreateViewModel replaces this caption with the input caption after construction.
            Caption = LocalizableStrings.Messages["RainfallGauge"].ToString();
            ValueName = LocalizableStrings.Messages["RainfallPulse"].ToString();

            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[0], 0);
            InitializeValueWithThresholdAndMinMaxViewModel(Thresholds[1], 1);
            // The step of 0.1 is set after each threshold is initialized, so it stays in place
            // after that setup.
            Thresholds[0].Step = 0.1f;
            Thresholds[1].Step = 0.1f;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Clearing happens before scheduling, so the new refresh request is not cleared.
            Device.ClearCommunication();
            Device.ScheduleAnalogInputDataRefresh(ChannelNumber);
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource(@"lanleLor.Wss.Help.WssHelpRainfallGauge_{0}.html"));
        }
    }
}
