/*
 * Assembles the extension tabs for a device in a fixed order: device status, status details,
 * function parametrization and logic. Then it adds one tab per output, where a shutter consumes
 * two outputs, and finally the energy tab when the device supports it. It selects the first tab
 * and only then starts background parameter reading. OnDisconnect removes the revoke menu, tells
 * the device, stops the session unless the disconnect was a failure, and clears the services.
 */
using System;
using System.Collections.Generic;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using OutputConfiguration = Extension.Elvotix.Model.OutputConfiguration;

namespace Extension.Elvotix.ViewModels
{
    /// <summary>
    /// Adds only a device type constraint and passes every argument to the base unchanged.
    /// </summary>
    internal class SasExtensionViewModel<T> : SasExtensionViewModel where T : SasDevice
    {
        public SasExtensionViewModel(T device, IOutputsProvider outputsProvider,
            IGroupsProvider groupsProvider, ISahParameterServices parameterServices, IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService) : base(device, outputsProvider, groupsProvider,
            parameterServices,
            eventAggregator, messageBoxService)
        {
        }
    }

    internal abstract class SasExtensionViewModel : ExtensionViewModelBase
    {
        private readonly SasDevice _device;
        private readonly ISahParameterServices _parameterServices;
        private readonly IMessageBoxService _messageBoxService;

        public SasExtensionViewModel(SasDevice device, IOutputsProvider outputsProvider,
            IGroupsProvider groupsProvider, ISahParameterServices parameterServices, IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService)
        {
            // The order of these additions is the tab order, and index 0, the device status tab,
            // becomes the current view.
            ExtensionTabsViewModels = new List<TabItemViewModelBase>
                { new DeviceStatusTab(device, parameterServices, eventAggregator, messageBoxService) };

            ExtensionTabsViewModels.Add(new DeviceStatusDetailsViewModelTab(device, parameterServices));

            ExtensionTabsViewModels.Add(new DeviceFunctionParametrizationTab(device, parameterServices));

            ExtensionTabsViewModels.Add(new LogicViewModelTab(device, parameterServices, eventAggregator, messageBoxService));

            // The counter is passed by ref so a shutter can advance it past its second output. For
            // example, with 4 outputs and a shutter at 0, the tabs are for 0, 2 and 3, which makes
            // three output tabs.
            for (byte i = 0; i < device.NumberOfOutputs; i++)
            {
                var outputConfiguration = device.GetOutputConfiguration(i);
                var outputTab = CreateOutput(device, ref i, outputConfiguration, parameterServices, eventAggregator, messageBoxService);
                ExtensionTabsViewModels.Add(outputTab);
            }

            if (device.Capabilities.HasEnergyFunction)
                ExtensionTabsViewModels.Add(new Energy.EnergyTab(device, outputsProvider,
                    groupsProvider, parameterServices, eventAggregator, messageBoxService));

            CurrentViewModel = ExtensionTabsViewModels[0];
            _device = device;
            _parameterServices = parameterServices;
            _messageBoxService = messageBoxService;
            // Reading starts only after every tab has been constructed.
            _parameterServices.StartBackgroundParametersReading();
        }

        /// <summary>
        /// An unrecognized configuration throws ArgumentException, which aborts construction of the
        /// whole view model.
        /// </summary>
        private OutputTabBase CreateOutput(SasDevice device, ref byte outputIndex,
            OutputConfiguration outputConfiguration, ISahParameterServices parameterServices,
            IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
        {
            switch (outputConfiguration)
            {
                case OutputConfiguration.Deactivated:
                    return new DeactivatedOutputTab(device, outputIndex, outputConfiguration);
                case OutputConfiguration.Switching:
                    return new SwitchingOutputTab(device, outputIndex, outputConfiguration, parameterServices,
                        eventAggregator, messageBoxService);
                case OutputConfiguration.Shutter:
                    var outputTab = new ShadingOutputTab(device, outputIndex, outputConfiguration, parameterServices,
                        eventAggregator, messageBoxService);

                    // Shutter occupies two outputs.
                    outputIndex++;

                    return outputTab;

                default:
                    throw new ArgumentException($"Invalid output configuration: {outputConfiguration}");
            }
        }

        /// <summary>
        /// Services are cleared in both cases. Only a normal disconnect, where failure is false,
        /// stops the session first.
        /// </summary>
        public void OnDisconnect(bool failure = false)
        {
            _device.RemoveRevokeMenu();
            _device.OnDisconnect();

            if (!failure)
                _parameterServices.StopSession();

            _parameterServices.ClearServices();
        }
    }
}
