/*
 * Shows the plain output status of a channel as Reached/NotReached indicators built from the
 * ChannelStatus held by the base class, plus a motor-error indicator shown only when the device
 * supports it. Update lets the base store the new status first, then notifies each derived
 * property.
 */
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels;

internal class StatusOfOutputViewModel : StatusOfOutputBase
{
    internal StatusOfOutputViewModel(byte channel, SupportedFeatures supportedFeatures) : base(channel, supportedFeatures)
    {
        // Decided once at construction from the supported features; it does not change with later
        // updates.
        MotorErrorVisibility = supportedFeatures.HasMotorError
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    public Status AutomaticSunProtection =>
        ChannelStatus.AutomaticSunProtection
            ? Status.Reached
            : Status.NotReached;

    public Status HeatingCoolingActive =>
        ChannelStatus.HeatingCoolingActive
            ? Status.Reached
            : Status.NotReached;

    public Status MotorInMotion =>
        ChannelStatus.MotorInMotion
            ? Status.Reached
            : Status.NotReached;

    public Status MotorError => ChannelStatus.MotorError ? Status.ErrorOccured : Status.NotReached;

    public Visibility MotorErrorVisibility { get; }

    public override void Update(ChannelStatus channelStatus)
    {
        base.Update(channelStatus);
        OnPropertyChanged(nameof(OperatingMode));
        OnPropertyChanged(nameof(AutomaticSunProtection));
        OnPropertyChanged(nameof(HeatingCoolingActive));
        OnPropertyChanged(nameof(MotorInMotion));
        OnPropertyChanged(nameof(MotorError));
    }
}
