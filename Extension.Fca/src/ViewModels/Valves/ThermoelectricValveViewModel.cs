/*
 * Valve tab for thermoelectric drives. It exposes the localized control type and how the control
 * value is used, and shows the PWM help page on entry.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Valves;

public class ThermoelectricValveViewModel : ValveViewModel
{
    private readonly byte _channelNumber;

    public ThermoelectricValveViewModel(FcaValveDeviceChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer) :
        base(channelConfiguration, device, LocalizableStrings.Messages[nameof(ValveDriveType.Thermoelectric)].ToString()!, helpDisplayer)
    {
        _channelNumber = channelConfiguration.ChannelNumber;
        // The enum member's name is used as the key into the localized messages.
        ControlType = LocalizableStrings.Messages[channelConfiguration.ControlType.ToString()].ToString()!;
        ControlValueUsedAs = channelConfiguration.ControlValueUsedAs;

        // When the control value is used as a single bit, the value editor's maximum is capped at
        // 1.
        if (ControlValueUsedAs == ControlValueUsedAs.Bit)
        {
            Value.ValueViewModel.Maximum = 1;
        }
    }

    public string ControlType { get; }

    public Model.ControlValueUsedAs ControlValueUsedAs { get; }
    
    public override void OnEnter()
    {
        base.OnEnter();

        HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpPWM_{0}.html"));
    }
}
