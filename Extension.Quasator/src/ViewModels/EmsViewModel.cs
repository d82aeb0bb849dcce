/*
 * View model for the EMS device. The base constructor builds the Metering and Values tabs and the
 * shared reset view model. This constructor then appends a third Status tab that uses the same
 * reset view model.
 */
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using Microsoft.Practices.Prism.Events;


namespace lanleLor.Quasator.ViewModels
{
    public class EmsViewModel : EnergyDeviceViewModel<EmsDevice>
    {
        public EmsViewModel(EmsDevice energyDevice, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer) : base(energyDevice, eventAggregator, helpDisplayer)
        {
            ExtensionTabsViewModels.Add(new EmsStatusViewModel(energyDevice)
            {
                Caption = LocalizableStrings.Messages["Status"].ToString(),
                ResetAndControlViewModel = ResetingMetersViewModel
            });
        }
    }
}
