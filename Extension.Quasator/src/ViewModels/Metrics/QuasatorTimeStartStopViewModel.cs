/*
 * Start or stop setting that fires a meter at a time of day, on a chosen weekday or every day. The
 * user picks Time and SelectedDay and runs WriteTime; the device's time reports for the same meter
 * and the same start-or-stop kind are shown as CurrentTime. Time defaults to the moment the view
 * model is created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels.Metrics
{
    internal class QuasatorTimeStartStopViewModel : MeterViewModelBase 
    {
        
        private DateTime _time = DateTime.Now;
        private Dictionary<int, string> _days;
        private byte _selectedDay;
        private readonly StartOrStop _startOrStop;
        private string _currentTime;

        public QuasatorTimeStartStopViewModel(StartOrStop startOrStop, Meter meter, IEnergyDevice device) : base(meter, device)
        {
            _startOrStop = startOrStop;
            WriteTime = new DelegateBasedCommand(WriteTimeCommand);
            // Keys 0–7 match the three-bit day field of the packed time: 0 is every day, and 1
            // Monday through 7 Sunday. SelectedDay is written as one of these keys.
            Days = new Dictionary<int, string>
            {
                {0, LocalizableStrings.Messages["EveryDay"].ToString()},
                {1, LocalizableStrings.Messages["Monday"].ToString()},
                {2, LocalizableStrings.Messages["Tuesday"].ToString()},
                {3, LocalizableStrings.Messages["Wednesday"].ToString()},
                {4, LocalizableStrings.Messages["Thursday"].ToString()},
                {5, LocalizableStrings.Messages["Friday"].ToString()},
                {6, LocalizableStrings.Messages["Saturday"].ToString()},
                {7, LocalizableStrings.Messages["Sunday"].ToString()},
            };

            device.StartOrStopParametersReceived += DeviceStopParametersReceived;
        }

        private void DeviceStopParametersReceived(object sender, StartOrStopParameters e)
        {
            // Reports for other meters, for the other kind, or without a time (because the start
            // or stop type is not a time type) are skipped.
            if (e.Meter != Meter || e.StartOrStop != _startOrStop || e.CurrentTime == null)
                return;

            // The day byte picks the localized day name and the time prints as hh:mm, so day 3 at
            // 14:30 shows the Wednesday text followed by 14:30; a day byte above 7 throws
            // KeyNotFoundException.
            CurrentTime = Days[e.CurrentTime.Item1] + " " + e.CurrentTime.Item2.ToString(@"hh\:mm");
        }


        public ICommand WriteTime { get; }

        public DateTime Time
        {
            get { return _time; }
            set
            {
                if (_time == value) return;
                _time = value;
                OnPropertyChanged("Time");
            }
        }

        public string CurrentTime
        {
            get { return _currentTime; }
            set
            {
                if (_currentTime == value) return;
                _currentTime = value;
                OnPropertyChanged("CurrentTime");
            }
        }

        public byte SelectedDay
        {
            get { return _selectedDay; }
            set
            {
                if (_selectedDay == value) return;
                _selectedDay = value;
                OnPropertyChanged("SelectedDay");
            }
        }

        public Dictionary<int, string> Days
        {
            get { return _days; }
            set
            {
                if (_days == value) return;
                _days = value;
                OnPropertyChanged("Days");
            }
        }

        private void WriteTimeCommand()
        {
            // SelectedDay starts at 0, meaning every day, until the user picks another day.
            Device.WriteTime(Meter, Time, SelectedDay, _startOrStop);
        }
    }
}
