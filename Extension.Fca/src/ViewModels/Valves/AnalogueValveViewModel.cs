/*
 * Valve tab for the analogue drive type. It passes the localized Analogue caption to the base and,
 * when the tab is entered, runs the base entry logic before showing the analogue help page.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Valves;

public class AnalogueValveViewModel : ValveViewModel
{
    public AnalogueValveViewModel(FcaValveDeviceChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer) :
        base(channelConfiguration, device, LocalizableStrings.Messages[nameof(ValveDriveType.Analogue)].ToString()!, helpDisplayer)
    {
    }

    public override void OnEnter()
    {
        base.OnEnter();

        HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpAnalogue0_10V_{0}.html"));
    }
}
