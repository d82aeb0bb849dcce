/*
 * Presents one output channel's ChannelStatus to the view. The base class derives the weather
 * safety and manual operation states. VentilationFlapsStatusOfOutput adds the flap state and two
 * commands that send a single write to the channel. Update replaces the whole status and announces
 * each derived property so bindings read it again. The getters read ChannelStatus on every access
 * and cache nothing.
 */
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels;

internal abstract class StatusOfOutputBase : ViewModelBase
{
    public ChannelStatus ChannelStatus { get; private set; }

    /// <summary>
    /// The mode's numeric value, written as a decimal string, is the localization key: mode 2 looks
    /// up "2". Only the subclass's Update announces this property.
    /// </summary>
    public string OperatingMode => Localization.LocalizableStrings.Messages[((byte)ChannelStatus.OperatingMode).ToString()].ToString();

    protected StatusOfOutputBase(byte channel, SupportedFeatures supportedFeatures)
    {
        ChannelStatus = new ChannelStatus(channel);
        // This is decided once from the device's features and does not change when the status is
        // updated.
        ManualOperationStatusVisiblity = supportedFeatures.HasManualStatus
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    /// <summary>
    /// Any active alarm shows as ErrorOccured; without one the status is NotReached.
    /// </summary>
    public Status WeatherSafetyStatus =>
        ChannelStatus.AnyAlarmActive
            ? Status.ErrorOccured
            : Status.NotReached;

    public Status ManualOperationStatus =>
        ChannelStatus.ManualOperationActive
            ? Status.Reached
            : Status.NotReached;

    public Visibility ManualOperationStatusVisiblity { get; }

    /// <summary>
    /// Overrides call this first, so the new status is in place before they announce their own
    /// properties.
    /// </summary>
    public virtual void Update(ChannelStatus channelStatus)
    {
        ChannelStatus = channelStatus;
        OnPropertyChanged(nameof(ManualOperationStatus));
        OnPropertyChanged(nameof(WeatherSafetyStatus));
    }
}

internal class VentilationFlapsStatusOfOutput : StatusOfOutputBase
{
    public Status InvertedSwitch =>
        ChannelStatus.InvertedSwitch
            ? Status.Reached
            : Status.NotReached;

    /// <summary>
    /// This is derived from SwitchStatus, so both follow ChannelStatus.IsFlapOpen.
    /// </summary>
    public Status FlapOpen =>
        SwitchStatus == 0x01
            ? Status.Reached
            : Status.NotReached;

    public int SwitchStatus =>
        ChannelStatus.IsFlapOpen
            ? 0x01
            : 0x00;

    public ICommand SwitchOutputOn { get; }

    public ICommand SwitchOutputOff { get; }

    /// <summary>
    /// Each command captures the channel and writes 0x01 (on) or 0x00 (off) to
    /// VentilationFlapsControl as a one-off operation at user priority.
    /// </summary>
    internal VentilationFlapsStatusOfOutput(byte channel, ICommunicationController communicationController, IOperationCreator operationCreator, SupportedFeatures supportedFeatures) : base(channel, supportedFeatures)
    {
        SwitchOutputOn = new DelegateBasedCommand(() =>
        {
            communicationController.ScheduleOperationForSingleExecution(
                operationCreator.CreateChannelSpecificOperation(channel, 0x01, LanvazaOperation.Operation1,
                    ObjectIndex.VentilationFlapsControl),
                Priority.OperationCalledByUser);
        });
        SwitchOutputOff = new DelegateBasedCommand(() =>
        {
            communicationController.ScheduleOperationForSingleExecution(
                operationCreator.CreateChannelSpecificOperation(channel, 0x00, LanvazaOperation.Operation1,
                    ObjectIndex.VentilationFlapsControl),
                Priority.OperationCalledByUser);
        });
    }

    public override void Update(ChannelStatus channelStatus)
    {
        base.Update(channelStatus);
        OnPropertyChanged(nameof(InvertedSwitch));
        OnPropertyChanged(nameof(SwitchStatus));
        OnPropertyChanged(nameof(FlapOpen));
        OnPropertyChanged(nameof(OperatingMode));
    }
}
