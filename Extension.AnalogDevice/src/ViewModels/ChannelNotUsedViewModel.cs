/*
 * Placeholder tab for a channel that is not used. It builds its base from a configuration that
 * holds only the channel number. On entering it runs the base entry logic, clears the device's
 * communication so no channel data is requested, and then shows the not-used help page.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class ChannelNotUsedViewModel : ChannelViewModelBase
    {
        private readonly IHelpDisplayer _helpDisplayer;

        public ChannelNotUsedViewModel(byte channelNumber, IAnalogDevice device, IHelpDisplayer helpDisplayer) : base(
            new ChannelConfiguration(channelNumber), device)
        {
            _helpDisplayer = helpDisplayer;
            Caption = LocalizableStrings.Localized("NotUsed");
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Clearing runs after base.OnEnter, so the base entry logic runs before communication
            // is cleared.
            Device.ClearCommunication();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.AnalogDevice.Help.HelpNotUsed_{0}.html"));
        }
    }
}
