/*
 * Shows general device information as the first tab and keeps it updated while it is visible.
 * Entering the tab starts a repeated read of general device data, whose results reach
 * InlInformationViewModel through the device's DeviceDataRead event, and shows the general help
 * page. Leaving the tab calls ClearCommunication on the device.
 */
using lanleLor.Aes.Model;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Aes.ViewModels
{
    public class AesGeneralViewModel : TabItemViewModelBase
    {
        private readonly IAesDevice _device;
        private readonly IHelpDisplayer _helpDisplayer;

        public GeneralSystemViewModelBase GeneralSystemViewModel { get; }

        public InlInformationViewModel InlInformationViewModel { get; }

        public AesGeneralViewModel(IAesDevice aesDevice, IHelpDisplayer helpDisplayer)
        {
            _device = aesDevice;
            _helpDisplayer = helpDisplayer;
            Caption = LocalizableStrings.Messages["General"].ToString();
            GeneralSystemViewModel = new GeneralSystemViewModelBase(aesDevice);
            InlInformationViewModel = new InlInformationViewModel(aesDevice);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The refresh first calls Clear on the communication controller and then schedules its
            // read in Repeated mode.
            _device.ScheduleGeneralDataRefresh();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.AesDevice.Help.AesHelpGeneral_{0}.html"));
        }

        public override void OnLeave()
        {
            base.OnLeave();
            _device.ClearCommunication();
        }
    }
}
