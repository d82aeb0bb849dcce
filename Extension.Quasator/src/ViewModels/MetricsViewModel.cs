/*
 * Metering tab. It builds four meter view models for A, B, C and Total, and sets their start type,
 * stop type and intermediate output visibility from the device's meter configurations. On
 * entering, it schedules an overview data refresh and shows help.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.ViewModels.Metrics;
using System.Windows;
using lanleLor.Base.Interfaces;

namespace lanleLor.Quasator.ViewModels
{
    internal class MetricsViewModel : TabItemViewModelBase
    {
        private readonly IEnergyDevice _device;
        private readonly IHelpDisplayer _helpDisplayer;

        public ViewModelBase ResetAndControlViewModel { get; internal set; }

        public MetricsViewModel(IEnergyDevice device, IHelpDisplayer helpDisplayer)
        {
            _device = device;
            _helpDisplayer = helpDisplayer;

            AMeter = new QuasatorMeterViewModel(0, Meter.A, device) { Caption = LocalizableStrings.Messages["CaptionA"].ToString() };
            BMeter = new QuasatorMeterViewModel(1, Meter.B, device) { Caption = LocalizableStrings.Messages["CaptionB"].ToString() };
            CMeter = new QuasatorMeterViewModel(2, Meter.C, device) { Caption = LocalizableStrings.Messages["CaptionC"].ToString() };
            TotalMeter = new QuasatorMeterViewModel(3, Meter.Total, device) { Caption = LocalizableStrings.Messages["CaptionTotal"].ToString() };
            // The order Total, A, B, C sets the display order in Children and also the order that
            // ConfigureOutput walks.
            var meters = new[] { TotalMeter, AMeter, BMeter, CMeter };

            Children.AddRange(meters);

            ConfigureOutput(device, meters);
        }

        /// <summary>
        /// Configuration entry i is applied to meters[i], so entry 0 goes to TotalMeter and entry 1
        /// goes to AMeter. MeterConfigurations needs at least four entries, indexed from 0. An
        /// intermediate meter that is not enabled collapses its output rather than hiding it with
        /// space kept.
        /// </summary>
        private void ConfigureOutput(IEnergyDevice device, QuasatorMeterViewModel[] meters)
        {
            for (var i = 0; i < 4; i++)
            {
                meters[i].SetStartType(device.MeterConfigurations[i].StartType);
                meters[i].SetStopType(device.MeterConfigurations[i].StopType);
                meters[i].IntermediateOutputVisibility = device.MeterConfigurations[i].IntermediateMeterIsEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public QuasatorMeterViewModel AMeter { get; set; }
        public QuasatorMeterViewModel BMeter { get; set; }
        public QuasatorMeterViewModel CMeter { get; set; }
        public QuasatorMeterViewModel TotalMeter { get; set; }

        public override void OnEnter()
        {
            _device.ScheduleOverviewDataRefresh();
            // The help resource name pattern and this assembly are passed to the help utilities to
            // get the help source that is displayed.
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Quasator.Help.QUASATORHelp_{0}.html", GetType().Assembly));
        }
    }
}
