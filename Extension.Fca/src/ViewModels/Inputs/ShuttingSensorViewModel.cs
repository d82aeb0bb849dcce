/*
 * Page view model for a shutting sensor binary input channel: the constructor sets a caption from
 * the localized message table, and entering the page asks the device to refresh binary input data
 * for the configured channel.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Data;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Inputs
{
    public class ShuttingSensorViewModel : FcaChannelViewModelBase<FcaBinaryInputChannelConfiguration, FcaBinaryInputData>
    {
        public ShuttingSensorViewModel(FcaBinaryInputChannelConfiguration fcaBinaryInputChannelConfiguration, IFcaDevice device, IHelpDisplayer helpDisplayer)
            : base(fcaBinaryInputChannelConfiguration, device, helpDisplayer)
        {
            Caption = LocalizableStrings.Messages["ShuttingSensor"].ToString();
        }

        public override void OnEnter()
        {
            // Unlike the switch sensor page, entering this page only schedules the refresh and
            // shows no help page.
            Device.ScheduleBinaryInputDataRefresh(ChannelConfiguration.ChannelNumber);
        }

        protected internal override void ApplyData(FcaBinaryInputData data)
        {
        }
    }
}
