/*
 * Builds the device editor's tab list: one tab per input channel, chosen from that channel's
 * configuration, then a calculators tab and a logic tab. The first tab starts selected.
 * CreateViewModel picks the view in a fixed order: unused channels, then rain amount, then rain
 * on/off, then the signal type. Because of this order, a rain channel gets a rain view whatever
 * its signal type. The view model also subscribes to the device's channel-data event with a
 * handler that is not declared in this class.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;

namespace lanleLor.Wss.ViewModels
{
    public class WssExtensionViewModel : AnalogDeviceViewModelBase<IWssDevice>
    {
        public WssExtensionViewModel(IWssDevice model, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer, IWssLogicInputRenderer logicInputRenderer)
            : base(model, eventAggregator)
        {
            ExtensionTabsViewModels = new List<TabItemViewModelBase>();
            // Every configuration is cast to WssChannelConfiguration, so any other configuration
            // type in the model throws InvalidCastException here.
            ChannelsViewModels = new List<ChannelViewModelBase>(model.ChannelsConfigurations.Select(c => CreateViewModel((WssChannelConfiguration)c, c.ChannelNumber, helpDisplayer)));
            // Channel tabs go in first, so the tab order follows the channel order.
            ExtensionTabsViewModels.AddRange(ChannelsViewModels);
            ExtensionTabsViewModels.Add(new CalculatorsDetailsViewModel(model, helpDisplayer));
            ExtensionTabsViewModels.Add(new LogicTabViewModel(model, logicInputRenderer, helpDisplayer));
            // With no channels, index 0 is the calculators tab, which is always added.
            CurrentViewModel = ExtensionTabsViewModels[0];
            Device.ChannelDataUpdatedEvent += ModelOnChannelDataUpdatedEvent;
        }

        protected internal ChannelViewModelBase CreateViewModel(WssChannelConfiguration channelConfiguration, byte channelNumber, IHelpDisplayer helpDisplayer)
        {
            var type = channelConfiguration.SignalType;
            // The letter is 'a'.Offset(channelNumber), so inputs are labelled from 'a' upward by
            // channel number.
            var caption = $"{LocalizableStrings.Messages["Input"]} {'a'.Offset(channelNumber)}";
            // WssChannelConfiguration forces rain and other-sensor channels to Used, so this
            // branch never catches them.
            if ((channelConfiguration).ChannelInUse == AnalogNoYes.NotUsed)
            {
                var channelNotUsedViewModel = new ChannelNotUsedViewModel(channelConfiguration.ChannelNumber, Device, helpDisplayer);
                channelNotUsedViewModel.Caption = caption;
                return channelNotUsedViewModel;
            }

            // The rain checks run before the switch, so a rain channel never reaches the
            // thermometer or floating-contact views.
            if (channelConfiguration.ChannelIsRainAmount)
            {
                var inputRainfallGaugeViewModel = new WssInputRainfallGaugeViewModel(Device, channelConfiguration, helpDisplayer);
                inputRainfallGaugeViewModel.Caption = caption;
                return inputRainfallGaugeViewModel;
            }
            else if (channelConfiguration.ChannelIsRainOnOff)
            {
                var inputRainSensorViewModel = new WssInputRainSensorViewModel(Device, channelConfiguration, helpDisplayer);
                inputRainSensorViewModel.Caption = caption;
                return inputRainSensorViewModel;
            }

            switch (type)
            {
                // All five of these signal types share one view, which is passed the type.
                case SignalType.Current:
                case SignalType.Voltage:
                case SignalType.Resistance_PTC:
                case SignalType.Resistance_NTC:
                case SignalType.Pt_1000:
                    {
                        var thermometersViewModel = new InputTemperatureDependentResistanceViewModel(Device, channelConfiguration, channelNumber, type, helpDisplayer);
                        thermometersViewModel.IsEnabled = true;
                        thermometersViewModel.Caption = caption;
                        return thermometersViewModel;
                    }
                // This view sets its own caption in its constructor, and that caption is replaced
                // here.
                case SignalType.FloatingPoint:
                    var fpInterrogationViewModel = new WssInputFloatingPointInterrogationViewModel(Device, channelConfiguration, helpDisplayer);
                    fpInterrogationViewModel.Caption = caption;
                    return fpInterrogationViewModel;
                // Any other signal type, including an unknown value, falls back to the
                // other-sensors view.
                default:
                    {
                        var othersViewModel = new WssInputOtherSensorsViewModel(Device, channelConfiguration, helpDisplayer);
                        othersViewModel.Caption = caption;
                        return othersViewModel;
                    }
            }
        }
    }
}
