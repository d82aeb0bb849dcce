/*
 * Binds the generic DALI outputs view model to a Dlrx device. The constructor takes the whole
 * device, resolved per scope as T, and passes only its DALI part to the base, along with the other
 * services unchanged.
 */
using Extension.Dlrx.Interfaces;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using lanleLor.Base.Interfaces;
using Extension.DALI.ViewModels;
using Extension.DALI.Model;

namespace Extension.Dlrx.ViewModels
{
    public class DlrxDaliOutputsViewModel<T> : DaliOutputsViewModel where T : IDlrxDevice
    {
        public DlrxDaliOutputsViewModel(T dlrDevice, IMessageBoxService messageBoxService, IEventAggregator eventAggregator, ICommunicationController communicationController, IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, LightDeviceSettings lightDeviceSettings)
            : base(dlrDevice.DaliDevice, messageBoxService, eventAggregator, communicationController, propertiesToBeRefreshedProvider, dispatcherService, helpDisplayer, lightDeviceSettings)
        {
        }
    }
}
