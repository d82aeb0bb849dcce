/*
 * Valve tab for motor-driven 3-point valves. It copies the reversing delay, auto-calibration
 * status and open/close cycle time from the channel configuration into bindable properties, and
 * shows the matching help page when the tab is entered.
 */
using System;
using lanleLor.AnalogDevice;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Valves;

public class MotorDrivenValveViewModel : ValveViewModel
{
    private const double ReversingTimeDelayScallingFactor = 6.665999889373779;
    private double _switchOnTimeForValveDrive;
    private int _reversingDelay;

    public MotorDrivenValveViewModel(FcaValveDeviceChannelConfiguration channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer) :
        base(channelConfiguration, device, LocalizableStrings.Messages[nameof(ValveDriveType.MotorDriven3Point)].ToString()!, helpDisplayer)
    {
        // The raw delay is scaled, then rounded to a multiple of 100. For example, a raw value of
        // 15 gives 15 × 6.666 ≈ 99.99, divided by 100 ≈ 0.9999, which rounds to 1 and becomes 100.
        // Math.Round rounds exact halves to even.
        ReversingDelay = (int) (Math.Round(channelConfiguration.ReversingTimeDelay * ReversingTimeDelayScallingFactor / 100) * 100);
        AutoCalibrationActive = channelConfiguration.AutoCalibrationActive.ToStatus();
        SwitchOnTimeForValveDrive = channelConfiguration.CyclicTimeOpenClose;
    }

    /// <summary>
    /// Every set raises PropertyChanged, even when the value has not changed.
    /// </summary>
    public double SwitchOnTimeForValveDrive
    {
        get => _switchOnTimeForValveDrive;
        set
        {
            _switchOnTimeForValveDrive = value;
            OnPropertyChanged(nameof(SwitchOnTimeForValveDrive));
        }
    }

    public int ReversingDelay
    {
        get => _reversingDelay;
        set
        {
            _reversingDelay = value;
            OnPropertyChanged(nameof(ReversingDelay));
        }
    }

    /// <summary>
    /// Fixed at construction, with no setter and no change notification.
    /// </summary>
    public Status AutoCalibrationActive { get; }

    public override void OnEnter()
    {
        base.OnEnter();

        HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("lanleLor.Fca.Help.HelpMotorDriven3Point_{0}.html"));
    }
}
