/*
 * The firmware page for a sensor that cannot be updated (no WES/A sensor, or no firmware version
 * read): it only shows the versions the model read.
 */
using lanleLor.Wzs.Model;

namespace lanleLor.Wzs.ViewModels
{
    public class FirmwareUpdateNotSupportedViewModel : WzsViewModelBase
    {
        public FirmwareUpdateNotSupportedViewModel(IWzsModel model)
            : base(model)
        {
            Caption = Localization.LocalizableStrings.Messages["FirmwareOverview"].ToString();
        }

        public string FirmwareVersion => Model.FirmwareVersion;

        public string HardwareVersion => Model.HardwareVersion;
    }
}
