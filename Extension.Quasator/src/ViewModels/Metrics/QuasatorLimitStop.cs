/*
 * Stop setting for a meter that halts at an energy limit. WriteLimit sends the edited Limit to the
 * device, and stop reports for this meter refresh CurrentLimit as text.
 */
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.Utils;

namespace lanleLor.Quasator.ViewModels.Metrics
{
    internal class QuasatorLimitStop : MeterViewModelBase
    {
        private double _limit;
        private string _currentLimit;

        public QuasatorLimitStop(Meter meter, IEnergyDevice device)
            : base(meter, device)
        {
            WriteLimit = new DelegateBasedCommand(WriteLimitCommand);

            device.StartOrStopParametersReceived += DeviceStopParametersReceived;
        }

        private void DeviceStopParametersReceived(object sender, StartOrStopParameters e)
        {
            if (Meter != e.Meter || e.StartOrStop == StartOrStop.Start)
                return;

            // The limit shows with three decimals and the kWh unit, so 1.5 shows as 1.500 kWh,
            // using the current culture's decimal separator.
            CurrentLimit = $"{e.Limit:0.000} {QuasatorProperties.KWh}";
        }

        public ICommand WriteLimit { get; }

        public double Limit
        {
            get { return _limit; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged even when the value is
                // unchanged.
                _limit = value;
                OnPropertyChanged("Limit");
            }
        }

        public string CurrentLimit
        {
            get { return _currentLimit; }
            set
            {
                if (_currentLimit == value) return;

                _currentLimit = value;
                OnPropertyChanged("CurrentLimit");
            }
        }
        private void WriteLimitCommand()
        {
            // Zero and negative limits are not sent.
            if (Limit <= 0)
                return;

            Device.WriteLimit(Meter, Limit);
        }
    }
}
