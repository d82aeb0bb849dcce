/*
 * Fits the generic DALI general tab to a Dlrx device: it takes the whole device from the container
 * and hands only its DALI part, with the other services, to the base.
 */
using Extension.Dlrx.Interfaces;
using Extension.DALI.Communication;
using Extension.DALI.ViewModels;
using lanleLor.Base.Interfaces;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dlrx.ViewModels
{
    public class DlrxGeneralTabViewModel<TDev> : DaliGeneralTabViewModel<IDlrxDaliDevice> where TDev : IDlrxDevice
    {
        public DlrxGeneralTabViewModel(TDev dlrxDevice, IEventAggregator eventAggregator, IMessageBoxService messageBoxService, LightDeviceSettings lightDeviceSettings, 
            IHelpDisplayer helpDisplayer, IBranding branding)
            : base(dlrxDevice.DaliDevice, eventAggregator, messageBoxService, lightDeviceSettings, helpDisplayer, branding)
        {
        }
    }
}
