/*
 * Builds the single configuration tab used when the coupler runs as a repeater. Two read-only
 * items show whether group transmission errors are repeated on the main line and on the line, and
 * entering the tab shows the help page.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.Localization;

namespace lanleLor.Calrono.ViewModels
{
    public class ConfigurationViewModel : TabItemViewModelBase
    {
        private readonly IHelpDisplayer _helpDisplayer;
        /// <summary>
        /// These keys serve both as dictionary keys in Settings and as resource keys for the item
        /// captions.
        /// </summary>
        private const string RepeatGroupTransmissionErrorsOnMainLine = "RepeatGroupTransmissionErrorsOnMainLine";
        private const string RepeatGroupTransmissionErrorsOnLine = "RepeatGroupTransmissionErrorsOnLine";

        public SettingsListViewModel Settings { get; }

        public ConfigurationViewModel(ICalronoDevice device, IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;
            Caption = LocalizableStrings.Messages["Configuration"].ToString();
            Settings = new SettingsListViewModel(LocalizableStrings.Messages["Configuration"].ToString());
            // Values are copied from the device configurations once, when the tab is built, so
            // later device changes are not picked up here.
            Settings.Add(RepeatGroupTransmissionErrorsOnMainLine,
                new SettingsItemViewModelBase
                {
                    Caption = LocalizableStrings.Messages[RepeatGroupTransmissionErrorsOnMainLine].ToString(),
                    Value = device.MainLineGroupCommunicationConfiguration.RepeatGroupTransmissionErrors
                });
            Settings.Add(RepeatGroupTransmissionErrorsOnLine,
                new SettingsItemViewModelBase
                {
                    Caption = LocalizableStrings.Messages[RepeatGroupTransmissionErrorsOnLine].ToString(),
                    Value = device.SubLineGroupCommunicationConfiguration.RepeatGroupTransmissionErrors
                });
        }

        public override void OnEnter() => _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Calrono.Help.CALRONOHelp_{0}.html"));
    }
}
