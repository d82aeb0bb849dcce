/*
 * Page view model for a dim sensor binary input channel: it shows a localized caption and, when
 * the page is entered, asks the device to refresh binary input data for its configured channel.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Fca.Devices;
using lanleLor.Fca.Localization;
using lanleLor.Fca.Model.Configuration;

namespace lanleLor.Fca.ViewModels.Inputs
{
    public class DimSensorViewModel : FcaChannelViewModelBase<FcaBinaryInputChannelConfiguration, object>
    {
        public DimSensorViewModel(FcaBinaryInputChannelConfiguration channelConfiguration, IFcaDevice device,
            IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, device, helpDisplayer)
        {
            Caption = LocalizableStrings.Messages["DimSensor"].ToString();
        }

        public override void OnEnter()
        {
            // The refresh is keyed by the configured channel number, the same number used for
            // every other device call on this channel.
            Device.ScheduleBinaryInputDataRefresh(ChannelConfiguration.ChannelNumber);
        }

        protected internal override void ApplyData(object data)
        {
        }
    }
}
