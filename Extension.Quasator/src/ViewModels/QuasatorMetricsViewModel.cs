/*
 * Builds the metrics page: per-phase meters A, B and C plus a total meter, all sharing the same
 * data object and communication controller and given localized captions. After creating them, it
 * reads each meter's parameterization bytes from the data's Read object to set the meter's
 * start/stop byte and whether its intermediate output shows. Read is taken once in the
 * constructor, so later changes to commonData.Read are not seen here.
 */
using System.Collections.Generic;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Utils;
using lanleLor.Quasator.ViewModels.Metrics;

namespace lanleLor.Quasator.ViewModels
{
    public class QuasatorMetricsViewModel : ViewModelBase
    {
        private ViewModelBase _switchOnViewModel;

        public QuasatorMetricsViewModel(IData commonData, ICommunicationController communicationController)
        {
            Read = commonData.Read;

            AMeter = new QuasatorMeterViewModel(commonData, QuasatorProperties.MeterSymbol.A, communicationController)
            {
                Caption = LocalizableStrings.Messages["CaptionA"].ToString()
            };

            BMeter = new QuasatorMeterViewModel(commonData, QuasatorProperties.MeterSymbol.B, communicationController)
            {
                Caption = LocalizableStrings.Messages["CaptionB"].ToString()
            };

            CMeter = new QuasatorMeterViewModel(commonData, QuasatorProperties.MeterSymbol.C, communicationController)
            {
                Caption = LocalizableStrings.Messages["CaptionC"].ToString()
            };

            TotalMeter = new QuasatorMeterViewModel(commonData, QuasatorProperties.MeterSymbol.Total, communicationController)
            {
                Caption = LocalizableStrings.Messages["CaptionTotal"].ToString()
            };

            // Children are kept in the order A, B, C, Total.
            Children.AddRange(new[] { AMeter, BMeter, CMeter, TotalMeter });

            // This must run after the meters exist, since it writes into them.
            CreateStartStopControls();
        }

        private void CreateStartStopControls()
        {
            SetStartStopByte(QuasatorProperties.ParameterizationTotal, TotalMeter);
            SetStartStopByte(QuasatorProperties.ParameterizationA, AMeter);
            SetStartStopByte(QuasatorProperties.ParameterizationB, BMeter);
            SetStartStopByte(QuasatorProperties.ParameterizationC, CMeter);
        }

        private void SetStartStopByte(string propertyName, QuasatorMeterViewModel meter)
        {
            // Read is treated as a string-keyed dictionary. A missing property throws, and the
            // value must be a byte array of at least two bytes.
            var dictionary = (IDictionary<string, object>)(dynamic)Read;
            var value = (byte[])dictionary[propertyName];
            // The second byte is passed to the meter unchanged.
            meter.StartStopByte = value[1];
            // Only bit 0 of the first byte counts: 0x03 makes the intermediate output visible,
            // 0x02 collapses it.
            meter.IntermediateOutputVisibility = (value[0] & 1) == 1
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        private object Read
        {
            get;
        }

        public QuasatorMeterViewModel AMeter { get; set; }
        public QuasatorMeterViewModel BMeter { get; set; }
        public QuasatorMeterViewModel CMeter { get; set; }
        public QuasatorMeterViewModel TotalMeter { get; set; }
        /// <summary>
        /// Not assigned in this class. It raises a change only when a different reference is set.
        /// </summary>
        public ViewModelBase SwitchOnViewModel {
            get { return _switchOnViewModel; }
            set {
                if (_switchOnViewModel == value) return;
                _switchOnViewModel = value;
                OnPropertyChanged(() => SwitchOnViewModel);
            }
        }
    }
}
