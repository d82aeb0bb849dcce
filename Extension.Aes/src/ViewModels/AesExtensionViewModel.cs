/*
 * Builds the tab set for the device's extension view: a general tab first, then one tab per input
 * channel configuration, then a calculations tab. Each channel tab is chosen by that channel's
 * in-use flag and signal type. The channel list is taken from the device's
 * AnalogInputChannelConfigurations during construction and copied with ToList, so only
 * configurations already read into the device get a tab. Once the tabs exist, the view picks its
 * current tab by the base Channel value and subscribes to the device's channel data updates.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using lanleLor.Aes.Model;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Aes.ViewModels
{
    public class
        AesExtensionViewModel : AnalogDeviceViewModelBase<IAesDevice>
    {
        public AesExtensionViewModel(IAesDevice device, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
            : base(device, eventAggregator)
        {
            ChannelsViewModels = new List<ChannelViewModelBase>();
            ExtensionTabsViewModels = new List<TabItemViewModelBase> { new AesGeneralViewModel(device, helpDisplayer) };

            ChannelsViewModels = device.AnalogInputChannelConfigurations
                .Select(cc => CreateViewModel(cc, cc.ChannelNumber, cc.ChannelInUse, helpDisplayer))
                .ToList();

            // Channel tabs sit after the general tab, so with four configurations they take
            // positions 1 to 4 and the calculations tab ends up at position 5.
            ExtensionTabsViewModels.AddRange(ChannelsViewModels);
            ExtensionTabsViewModels.Add(new CalculatorsDetailsViewModel(device, helpDisplayer));

            CurrentViewModel = ExtensionTabsViewModels[Channel];
            Device.ChannelDataUpdatedEvent += ModelOnChannelDataUpdatedEvent;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:ExcessiveComplexity",
         Justification = "Temporarily, until not all ineffective (legacy) types are removed.")]
        private ChannelViewModelBase CreateViewModel(StandardAnalogInputChannelConfiguration channelConfiguration, byte channelNumber,
            AnalogNoYes channelInUse, IHelpDisplayer helpDisplayer)
        {
            string caption = string.Format("{0} {1}", LocalizableStrings.Messages["Input"],
                'a'.Offset(channelConfiguration.ChannelNumber));

            // An unused channel always gets the placeholder tab, whatever its signal type.
            if (channelInUse == AnalogNoYes.No)
                return new ChannelNotUsedViewModel(channelConfiguration.ChannelNumber, Device, helpDisplayer) { Caption = caption };

            switch (channelConfiguration.SignalType)
            {
                case SignalType.Voltage10V:
                case SignalType.Voltage10VMu:
                case SignalType.Voltage30V:
                case SignalType.Voltage30VMu:
                case SignalType.Current10mA:
                case SignalType.Current10mAMu:
                case SignalType.Resistance:
                    // Only voltage, current and resistance types reach this view model, which
                    // matters because its label lookup throws ArgumentException for the
                    // temperature types.
                    return new CurrentVoltageResistanceViewModel(
                        channelConfiguration,
                        Device, helpDisplayer) { IsEnabled = true, Caption = caption };

                case SignalType.PlatinumResistanceThermometerPt1000:
                case SignalType.FilAmentNickelNi1000:
                case SignalType.NickelResistanceThermometerNi1000Tk5000:
                case SignalType.PlatinumResistanceThermometerPt100:
                case SignalType.NickelResistanceThermometerNi100Tk5000:
                    return new AesInputTemperatureDependentResistanceViewModel(channelConfiguration, Device, channelConfiguration.SignalType, helpDisplayer)
                    { IsEnabled = true, Caption = caption };

                case SignalType.FloatingPointInterrogation:
                    return new FloatingPointInterrogation(channelConfiguration, Device, helpDisplayer) { Caption = caption };
            }

            // Any signal type not listed above falls back to the placeholder tab instead of
            // failing.
            return new ChannelNotUsedViewModel(channelNumber, Device, helpDisplayer) { Caption = caption };
        }
    }
}
