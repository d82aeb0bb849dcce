/*
 * Builds the tab view models for an FCA device extension from the device's channel configurations.
 * The constructor creates three groups: valves, then fan or output channels, then binary or analog
 * inputs. It filters which valve tabs are shown, puts the groups in that tab order and selects the
 * first tab. It then subscribes to the device's data event and to the read/write switch event.
 * Valves are built through a factory; fans and outputs are chosen by channel definition. Inputs
 * follow the binary-input overview, and analog configurations are taken by position. The generic
 * subclass only narrows the device parameter to TDev.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Fca.Devices;
using lanleLor.Fca.ViewModels.Valves;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Fca.ViewModels;

/// <summary>
/// Passes everything through to the base; TDev only constrains which device type the constructor
/// accepts.
/// </summary>
public class FcaExtensionViewModel<TDev> : FcaExtensionViewModel where TDev : IFcaDevice
{
    public FcaExtensionViewModel(TDev device, IEventAggregator eventAggregator, Model.Configuration.IBinaryInputValueTypeDecoder valueDecoder, IHelpDisplayer helpDisplayer) : 
        base(device, eventAggregator, valueDecoder, helpDisplayer)
    {
    }
}

public abstract class FcaExtensionViewModel : AnalogDeviceViewModelBase<IFcaDevice> {
    /// <summary>
    /// Every valve view model, including those later hidden from the tabs by
    /// CreateValveViewModelsToBeDisplayed.
    /// </summary>
    private readonly List<ValveViewModel> _valveViewModels;
    private readonly List<TabItemViewModelBase> _fanOrOutputViewModels;
    private readonly List<TabItemViewModelBase> _analogOrBinaryInputViewModels;
    
    protected FcaExtensionViewModel(IFcaDevice device, IEventAggregator eventAggregator, Model.Configuration.IBinaryInputValueTypeDecoder valueDecoder, IHelpDisplayer helpDisplayer) : 
        base(device, eventAggregator)
    {
        _valveViewModels = new List<ValveViewModel>();
        _fanOrOutputViewModels = new List<TabItemViewModelBase>();
        _analogOrBinaryInputViewModels = new List<TabItemViewModelBase>();

        // AddRange enumerates each group once here. The lazy valve Select therefore creates its
        // view models a single time, and the display filter below works over a fixed list.
        _valveViewModels.AddRange(CreateValveViewModels(helpDisplayer));
        _fanOrOutputViewModels.AddRange(CreateFanAndOutputsViewModels(helpDisplayer));
        _analogOrBinaryInputViewModels.AddRange(CreateAnalogOrBinaryInputViewModels(valueDecoder, helpDisplayer));

        // Tab order is valves, then fans and outputs, then inputs; only the valve group passes
        // through the display filter.
        ExtensionTabsViewModels = new List<TabItemViewModelBase>();
        ExtensionTabsViewModels.AddRange(CreateValveViewModelsToBeDisplayed(_valveViewModels));
        ExtensionTabsViewModels.AddRange(_fanOrOutputViewModels);
        ExtensionTabsViewModels.AddRange(_analogOrBinaryInputViewModels);
        
        // Keeps, in tab order, only the tabs that are ChannelViewModelBase instances.
        ChannelsViewModels = ExtensionTabsViewModels.OfType<ChannelViewModelBase>().ToList();
        
        // Indexing an empty list throws, so at least one tab of some group must have been created.
        CurrentViewModel = ExtensionTabsViewModels[0];
        // The handler overridden at the end of this class has an empty body, so data updates from
        // the device change nothing here.
        Device.ChannelDataUpdatedEvent += ModelOnChannelDataUpdatedEvent;
        // A true payload disables the view and each tab and passes false to SetConfigurationMode.
        // A false payload re-enables them and passes true.
        eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
        {
            IsEnabled = !b;
            foreach (var tabViewModel in ExtensionTabsViewModels)
            {
                tabViewModel.IsEnabled = !b;
                tabViewModel.SetConfigurationMode(!b);
            }
        });
    }

    /// <summary>
    /// For the 1212 and 1222 device types, even positions (0, 2, ...) are always shown. Odd
    /// positions are shown only when the descriptor check passes. For example, with positions 0 to
    /// 3, positions 0 and 2 always appear, and positions 1 and 3 appear only if the check returns
    /// true. For other device types, the filter goes by channel type and channel number instead of
    /// position.
    /// </summary>
    private IEnumerable<ValveViewModel> CreateValveViewModelsToBeDisplayed(IEnumerable<ValveViewModel> valveViewModels)
    {
        if (Device.DeviceType == Fca1212Extension.DeviceType ||
            Device.DeviceType == Fca1222Extension.DeviceType)
        {
            var iterator = 0;
            foreach (var valveViewModel in valveViewModels)
            {
                // The counter is incremented before continue so that it stays equal to the
                // position of the next valve.
                if (iterator % 2 == 0)
                {
                    yield return valveViewModel;
                    iterator++;
                    continue;
                }

                // Because the method is an iterator, this check runs again for each odd position
                // as the caller enumerates.
                if (Device.DeviceDescriptor.CheckIfChannelsBAndDShouldBeDisplayed(Device))
                {
                    yield return valveViewModel;
                }

                iterator++;
            }
        }
        else
        {
            foreach (var valveViewModel in valveViewModels)
            {
                // Close-save and open-master 3-point valves are shown only for even channel
                // numbers; for example, channels 0 and 2 are shown and channels 1 and 3 are not.
                // An odd 3-point channel fails both checks and yields nothing.
                if (valveViewModel.ChannelConfiguration.ChannelType is 
                    Model.ValveDeviceType.Valve3PointCloseSave or Model.ValveDeviceType.Valve3PointOpenMaster)
                {
                    if (valveViewModel.ChannelConfiguration.ChannelNumber%2 == 0)
                    {
                        yield return valveViewModel;
                        continue;
                    }
                }

                // Every valve type other than the two 3-point types is always shown.
                if (valveViewModel.ChannelConfiguration.ChannelType is not
                    Model.ValveDeviceType.Valve3PointCloseSave and not Model.ValveDeviceType.Valve3PointOpenMaster)
                {
                    yield return valveViewModel;
                }
            }
        }
    }

    /// <summary>
    /// Lazy: each enumeration creates a new view model per valve configuration, which is why the
    /// constructor copies the result into a list.
    /// </summary>
    private IEnumerable<ValveViewModel> CreateValveViewModels(IHelpDisplayer helpDisplayer)
    {
        return Device.ValveChannelConfigurations.Select(valveConf => CreateValveViewModel(valveConf, helpDisplayer));
    }
    
    /// <summary>
    /// Walks the output configurations in order, with channelNumber as each one's position.
    /// Actuator gives an output tab. Fan takes the fan configuration at the index given by the
    /// output's ChannelNumber. Any other definition that is not Unused gets a fan tab only when
    /// some fan configuration has this position as its ChannelNumber.
    /// </summary>
    private IEnumerable<TabItemViewModelBase> CreateFanAndOutputsViewModels(IHelpDisplayer helpDisplayer)
    {
        var viewModels = new List<TabItemViewModelBase>();
        var channelNumber = 0;
        foreach (var outputChannelConfig in Device.OutputChannelConfigurations)
        {
            if (outputChannelConfig.ChannelDefinition == Communication.FanOrOutputChannelDefinition.Actuator)
            {
                viewModels.Add(new Outputs.OutputViewModel(outputChannelConfig, Device, helpDisplayer));
            }
            else if (outputChannelConfig.ChannelDefinition == Communication.FanOrOutputChannelDefinition.Fan)
            {
                // ElementAt treats ChannelNumber as a list index and throws when the fan
                // configurations have no entry at that index.
                viewModels.Add(new Fans.FanViewModel(Device.FanChannelConfigurations.ElementAt(outputChannelConfig.ChannelNumber), Device, helpDisplayer));
            }
            else if (outputChannelConfig.ChannelDefinition != Communication.FanOrOutputChannelDefinition.Unused)
            {
                // Any matches by ChannelNumber while ElementAt picks by position, so the two refer
                // to the same entry only when fan configurations are ordered by channel number
                // starting at 0.
                if(Device.FanChannelConfigurations.Any(fcc => fcc.ChannelNumber == channelNumber))
                {
                    viewModels.Add(new Fans.FanViewModel(Device.FanChannelConfigurations.ElementAt(channelNumber),
                        Device, helpDisplayer));
                }
            }
            // The counter advances for every output, Unused ones included, so it always equals the
            // output's position.
            channelNumber++;
        }
        return viewModels;
    }
    
    /// <summary>
    /// Returns no tabs when the overview is null. Otherwise each overview entry yields at most one
    /// tab: a binary input tab when the channel is used as a binary input, else a tab from the
    /// analog configuration at the same position. The counter advances even when no tab is made.
    /// Captions therefore follow position: the third entry gets the prefix from 'a'.Offset(2)
    /// whatever happened before it.
    /// </summary>
    private IEnumerable<TabItemViewModelBase> CreateAnalogOrBinaryInputViewModels(Model.Configuration.IBinaryInputValueTypeDecoder valueDecoder, IHelpDisplayer helpDisplayer)
    {
        if (Device.FcaBinaryInputsReadCfgOverview == null)
        {
            // An empty ChannelViewModelBase sequence is accepted as the declared return type
            // through IEnumerable covariance.
            return Enumerable.Empty<ChannelViewModelBase>();
        }
        
        var analogueChannelNumber = 0;
        var viewModels = new List<TabItemViewModelBase>();
        foreach (var channelConfigOverview in Device.FcaBinaryInputsReadCfgOverview.BinaryInputChannelConfigOverviews)
        {
            TabItemViewModelBase? viewModel;
            if (channelConfigOverview.ChannelInUseAsBinaryInput)
            {
                viewModel = CreateBinaryInputViewModel(channelConfigOverview, valueDecoder, helpDisplayer);
            }
            else
            {
                // Analog configurations are indexed by overview position, so the list needs an
                // entry at every position that is not a binary input; otherwise ElementAt throws.
                var analogConf = Device.AnalogInputChannelConfigurations.ElementAt(analogueChannelNumber);
                viewModel = CreateAnalogInputViewModel(analogConf, helpDisplayer);
            }
            // Null comes back for binary application types the factory does not handle; that
            // position gets no tab.
            if (viewModel != null)
            {
                viewModel.IsEnabled = true;
                viewModel.Caption = string.Format("{0}: {1}", 'a'.Offset(analogueChannelNumber), viewModel.Caption);
                viewModels.Add(viewModel);
            }
            analogueChannelNumber++;
        }
        return viewModels;
    }

    /// <summary>
    /// Looks up the binary configuration by channel number. If none exists, a not-used tab is
    /// returned; an application type outside the four listed cases returns null, which the caller
    /// skips.
    /// </summary>
    private TabItemViewModelBase? CreateBinaryInputViewModel(Model.ConfigOverviews.FcaBinaryInputChannelConfigOverview channelConfigOverview, Model.Configuration.IBinaryInputValueTypeDecoder valueDecoder, IHelpDisplayer helpDisplayer)
    {
        var channelConfiguration = Device.BinaryInputChannelConfigurations
            .FirstOrDefault(channelConfig => channelConfig.ChannelNumber == channelConfigOverview.ChannelNumber);
        
        if (channelConfiguration == null)
        {
            return new ChannelNotUsedViewModel(channelConfigOverview.ChannelNumber, Device, helpDisplayer);
        }

        switch (channelConfigOverview.ApplicationType)
        {
            case Model.ConfigOverviews.FcaBinaryInputApplicationType.Dimsensor:
                return new Inputs.DimSensorViewModel(channelConfiguration, Device, helpDisplayer);
            case Model.ConfigOverviews.FcaBinaryInputApplicationType.Shuttingsensor:
                return new Inputs.ShuttingSensorViewModel(channelConfiguration, Device, helpDisplayer);
            case Model.ConfigOverviews.FcaBinaryInputApplicationType.Switchsensor:
                return new Inputs.SwitchSensorViewModel(channelConfiguration, Device, helpDisplayer);
            case Model.ConfigOverviews.FcaBinaryInputApplicationType.ValueForcedOperation:
                return new Inputs.ValueForcedOperationViewModel(channelConfiguration, Device, valueDecoder, helpDisplayer);
            default:
                return null;
        }
    }

    /// <summary>
    /// A new factory bound to this device is created for each valve, and construction of the valve
    /// view model is left to it.
    /// </summary>
    private ValveViewModel CreateValveViewModel(Model.Configuration.FcaValveDeviceChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
    {
        var viewModelFactory = new ValveViewModelFactory(Device);
        return viewModelFactory.Create(channelConfiguration, helpDisplayer);
    }

    /// <summary>
    /// The five listed temperature signal types get a temperature tab with the first two threshold
    /// configurations applied, so ThresholdConfigurations must hold at least two entries. The
    /// border signal type gets a border tab, and any other signal type gets a not-used tab.
    /// </summary>
    private ChannelViewModelBase CreateAnalogInputViewModel(AnalogInputChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
    {
        switch(channelConfiguration.SignalType)
        {
            case AnalogDevice.Model.SignalType.B3_DSGVA9_23:
            case AnalogDevice.Model.SignalType.B3_DSGVA9_24:
            case AnalogDevice.Model.SignalType.B3_DSGVA9_21:
            case AnalogDevice.Model.SignalType.B3_DSGVA9_22:
            case AnalogDevice.Model.SignalType.B3_DSGVA9_25:
            {
                ChannelViewModelBase viewModel = new Inputs.FcaTemperatureInputChannelViewModel(Device, channelConfiguration, channelConfiguration.SignalType, helpDisplayer);
                viewModel.ApplyThresholdConfiguration(channelConfiguration.ThresholdConfigurations[0]);
                viewModel.ApplyThresholdConfiguration(channelConfiguration.ThresholdConfigurations[1]);
                return viewModel;
            }
            case AnalogDevice.Model.SignalType.BORDERS48UG230VAC:
            {
                return new ChannelWithBorderViewModel(channelConfiguration, Device);
            }
            default:
                return new ChannelNotUsedViewModel(channelConfiguration.ChannelNumber, Device, helpDisplayer);
        }
    }

    public override void Dispose()
    {
    }

    protected override void ModelOnChannelDataUpdatedEvent(object sender, AnalogDevice.EventArgs.EventArgs<AnalogDevice.Communication.Parsers.ChannelData> e)
    {
    }
}
