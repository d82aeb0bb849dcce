/*
 * Placeholder tab for a valve channel with no drive type set, captioned with the localized Unset
 * text.
 */
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Valves;

public class UnsetValveViewModel : ValveViewModel
{
    public UnsetValveViewModel(FcaValveDeviceChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer) :
        base(channelConfiguration, device, LocalizableStrings.Messages[nameof(ValveDriveType.Unset)].ToString()!, helpDisplayer)
    {
    }

    /// <summary>
    /// Unlike the other valve tabs shown, this does not call base.OnEnter. It clears the device
    /// communication and then shows the not-used help page.
    /// </summary>
    public override void OnEnter()
    {
        Device.ClearCommunication();
        HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpNotUsed_{0}.html"));
    }
}
