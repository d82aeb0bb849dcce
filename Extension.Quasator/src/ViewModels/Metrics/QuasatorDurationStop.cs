/*
 * Stop setting for a meter that halts after a duration. The user edits Duration and runs
 * WriteDuration to send it, while stop parameters reported by the device update CurrentDuration.
 */
using System;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels.Metrics
{
    internal class QuasatorDurationStop : MeterViewModelBase
    {
        private TimeSpan _duration;
        private TimeSpan? _currentDuration;

        public QuasatorDurationStop(Meter meter, IEnergyDevice device)
            : base(meter, device)
        {
            WriteDuration = new DelegateBasedCommand(WriteDurationCommand);

            // One minute is the initial value, and WriteDurationCommand never sends a zero
            // duration.
            Duration = TimeSpan.FromMinutes(1);

            device.StartOrStopParametersReceived += DeviceStopParametersReceived;
        }

        private void DeviceStopParametersReceived(object sender, StartOrStopParameters e)
        {
            // Reports for other meters and start parameters are ignored; a stop report whose stop
            // type is not Duration carries a zero Duration.
            if (e.Meter != Meter || e.StartOrStop == StartOrStop.Start)
                return;

            CurrentDuration = e.Duration;

        }

        public ICommand WriteDuration { get; }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (_duration == value) return;
                _duration = value;
                OnPropertyChanged("Duration");
            }
        }

        public TimeSpan? CurrentDuration
        {
            get { return _currentDuration; }
            set
            {
                if (_currentDuration == value) return;
                _currentDuration = value;
                OnPropertyChanged("CurrentDuration");
            }
        }

        private void WriteDurationCommand()
        {
            if (Duration == TimeSpan.Zero)
            {
                return;
            }

            Device.WriteDuration(Meter, Duration);
        }
    }
}
