/*
 * Builds the extension's tabs around a DALI device. The general and outputs tabs are always
 * present; a tab in groups-only view mode is added when the device has groups per output, and an
 * emergency tab when the device reports emergency-light capability. The general tab starts
 * selected, and switching to read-write mode takes the outputs tab out of configuration mode. The
 * generic subclass only narrows the constructor arguments to one device type, so the container can
 * build it from its registrations.
 */
using System;
using System.Collections.Generic;
using Extension.DALI.Model;
using Extension.DALI.Interfaces;
using Extension.DALI.ViewModels;
using Extension.LightDevices.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Group = Extension.DALI.Model.Group;

namespace Extension.Dgs.ViewModels
{
    public abstract class DgsxExtensionViewModel : ExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly DaliOutputsViewModel _daliOutputsViewModel;
        protected DgsxExtensionViewModel(IDaliDevice daliDevice, DeviceGeneralTabViewModelBase generalViewModel,
            DaliOutputsViewModel daliOutputsViewModel
            , IEventAggregator eventAggregator, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
        {
            _daliOutputsViewModel = daliOutputsViewModel;
            _daliOutputsViewModel.SetLegendVisibility(false);
            ExtensionTabsViewModels = new List<TabItemViewModelBase> { generalViewModel, _daliOutputsViewModel};

            if (daliDevice.NumberOfGroupsPerOutput != 0)
            {
                // This tab is skipped for a device with zero groups per output, such as the
                // two-output variant.
                ExtensionTabsViewModels.Add(new DaliAllViewModel(AllViewMode.OnlyGroups, Group.NoGroup, daliDevice, dispatcherService, eventAggregator, helpDisplayer));
            }
            if (daliDevice.Capabilities.EmergencyLightsCapable)
            {
                ExtensionTabsViewModels.Add(new EmergencyDevicesContainerViewModelBase(daliDevice, eventAggregator, dispatcherService));
            }
            // Index 0 is the general tab, which is added first above.
            CurrentViewModel = ExtensionTabsViewModels[0];

            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>()
                            .Subscribe(b => _daliOutputsViewModel.SetConfigurationMode(!b));
        }
    }

    public class DgsxExtensionViewModel<T> : DgsxExtensionViewModel where T : IDaliDevice
    {
       public DgsxExtensionViewModel(T daliDevice, DaliGeneralTabViewModel<T> daliGeneralTabViewModel, DaliOutputsViewModel<T> daliOutputsViewModel
            , IEventAggregator eventAggregator, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
            : base(daliDevice, daliGeneralTabViewModel, daliOutputsViewModel, eventAggregator, dispatcherService, helpDisplayer) { }
    }
}
