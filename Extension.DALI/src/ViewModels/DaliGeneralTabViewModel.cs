/*
 * Ties the shared general-tab view model to a concrete DALI device type T. It passes every
 * constructor argument unchanged to DeviceGeneralTabViewModelBase and adds no behaviour of its
 * own.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Communication;
using CommunicationEvent = Extension.DALI.Communication.CommunicationEvent;

namespace Extension.DALI.ViewModels
{
    public class DaliGeneralTabViewModel<T> : DeviceGeneralTabViewModelBase where T : IDaliDevice
    {
        /// <summary>
        /// T only narrows what callers may pass, because the base stores the device as a plain
        /// IDaliDevice.
        /// </summary>
        public DaliGeneralTabViewModel(T daliDevice, IEventAggregator eventAggregator, IMessageBoxService messageBoxService,
            LightDeviceSettings lightDeviceSettings, IHelpDisplayer helpDisplayer, IBranding branding)
            : base(daliDevice, eventAggregator, messageBoxService, lightDeviceSettings, helpDisplayer, branding)
        {
        }
    }
}
