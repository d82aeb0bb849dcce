/*
 * Common base for FCA channel tabs. It keeps the channel configuration, device and help displayer
 * given at construction, and leaves ApplyData for subclasses to apply incoming data of type TData.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Fca.Devices;

namespace lanleLor.Fca.ViewModels;

public abstract class FcaChannelViewModelBase<TConf, TData> : TabItemViewModelBase where TConf : ChannelConfiguration
{
    protected internal abstract void ApplyData(TData data);

    protected internal bool ChannelInUse { get; }

    protected IHelpDisplayer HelpDisplayer { get; }

    protected IFcaDevice Device { get; }

    public TConf ChannelConfiguration { get; }

    protected FcaChannelViewModelBase(TConf channelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer)
    {
        ChannelConfiguration = channelConfiguration;
        Device = device;
        // Channel number 255 marks the channel as not in use; every other value, including 0,
        // counts as in use.
        ChannelInUse = channelConfiguration.ChannelNumber != 255;
        HelpDisplayer = helpDisplayer;
    }
}
