/*
 * View model for one meter row. It listens to the device's meter value and status events and keeps
 * this meter's readings as formatted text. It also holds the child view models for the meter's
 * start and stop settings, which SetStartType and SetStopType build from the configured types.
 * Both handlers filter by MeterIndex, while the Meter enum value picks the intermediate caption
 * and is passed to every child.
 */
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;
using lanleLor.Quasator.Utils;
using lanleLor.Quasator.ViewModels.Metrics;

namespace lanleLor.Quasator.ViewModels
{
    internal class QuasatorMeterViewModel : ViewModelBase
    {
        private string _output;
        private string _intermediateOutput;
        private Status _meteringStarted;
        private Visibility _intermediateOutputVisibility;
        private ViewModelBase _startViewModel;
        private ViewModelBase _stopViewModel;
        private readonly IEnergyDevice _device;

        /// <summary>
        /// Compared with each event's Index. Status events carry the numeric Meter value as Index,
        /// so they match only when MeterIndex equals (byte)Meter.
        /// </summary>
        public byte MeterIndex { get; }

        public QuasatorMeterViewModel(byte meterIndex, Meter meter, IEnergyDevice device)
        {
            MeterIndex = meterIndex;
            Meter = meter;
            _device = device;

            _device.MeterValueReceived += DeviceMeterValueReceived;
            _device.MeterStatusRecevied += DeviceMeterStatusRecevied;
            // Starts hidden; no code in this class makes it visible.
            IntermediateOutputVisibility = Visibility.Collapsed;

            // Each Meter value picks its own localized caption; any other value leaves the caption
            // null.
            switch (meter)
            {
                case Meter.A:
                    IntermediateMeterOutputCaption = LocalizableStrings.Messages["IntermediateMeterACaption"].ToString();
                    break;
                case Meter.B:
                    IntermediateMeterOutputCaption = LocalizableStrings.Messages["IntermediateMeterBCaption"].ToString();
                    break;
                case Meter.C:
                    IntermediateMeterOutputCaption = LocalizableStrings.Messages["IntermediateMeterCCaption"].ToString();
                    break;
                case Meter.Total:
                    IntermediateMeterOutputCaption = LocalizableStrings.Messages["IntermediateMeterTotalCaption"].ToString();
                    break;
            }

        }

        private void DeviceMeterValueReceived(object sender, MeterValue e)
        {
            if (MeterIndex != e.Index)
                return;

            // The reading shows with three decimals plus kWh, so 12.3456 shows as 12.346 kWh.
            Output = $"{e.Value:F3} {QuasatorProperties.KWh}";

        }

        private void DeviceMeterStatusRecevied(object sender, MeterStatusAndIntermediateValue e)
        {
            if (MeterIndex != e.Index)
                return;

            // Status01 marks a started meter and the enum default marks a stopped one; the same
            // report also refreshes the intermediate value.
            MeteringStarted = e.IsStarted ? Status.Status01 : default(Status);
            IntermediateOutput = $"{e.IntermediateValue:F3} {QuasatorProperties.KWh}";
        }

        public Meter Meter { get; }

        public ViewModelBase StartViewModel
        {
            get { return _startViewModel; }
            set
            {
                if (_startViewModel == value) return;
                _startViewModel = value;
                OnPropertyChanged("StartViewModel");
            }
        }


        public ViewModelBase StopViewModel
        {
            get { return _stopViewModel; }
            set
            {
                if (_stopViewModel == value) return;
                _stopViewModel = value;
                OnPropertyChanged("StopViewModel");
            }
        }

        /// <summary>
        /// Fixed at construction from the Meter value.
        /// </summary>
        public string IntermediateMeterOutputCaption { get; }

        public string Output
        {
            get { return _output; }
            set
            {
                // Setters skip unchanged values, so repeated identical readings raise no
                // PropertyChanged.
                if (_output == value) return;
                _output = value;
                OnPropertyChanged("Output");
            }
        }

        public string IntermediateOutput
        {
            get { return _intermediateOutput; }
            set
            {
                if (_intermediateOutput == value) return;
                _intermediateOutput = value;
                OnPropertyChanged("IntermediateOutput");
            }
        }

        public Visibility IntermediateOutputVisibility
        {
            get { return _intermediateOutputVisibility; }
            set
            {
                if (_intermediateOutputVisibility == value) return;
                _intermediateOutputVisibility = value;
                OnPropertyChanged("IntermediateOutputVisibility");
            }
        }

        public Status MeteringStarted
        {
            get { return _meteringStarted; }
            set
            {
                if (_meteringStarted == value) return;
                _meteringStarted = value;
                OnPropertyChanged("MeteringStarted");
            }
        }

        /// <summary>
        /// Set only by SetStartType and SetStopType, which record the type even when no child view
        /// model matches it.
        /// </summary>
        public StartType StartType { get; private set; }
        public StopType StopType { get; private set; }


        public void SetStartType(StartType type)
        {
            StartType = type;
            // Only OneBit and Time starts get a view model; other types leave StartViewModel as it
            // was. Each call adds a new child, and an earlier child stays in Children.
            switch (type)
            {
                case StartType.OneBit:
                    StartViewModel = new Quasator1BitStartStop(StartOrStop.Start, Meter, _device);
                    Children.Add(StartViewModel);
                    break;
                case StartType.Time:
                    StartViewModel = new QuasatorTimeStartStopViewModel(StartOrStop.Start, Meter, _device);
                    Children.Add(StartViewModel);
                    break;
            }
        }

        public void SetStopType(StopType type)
        {
            StopType = type;
            // OneBit and Time reuse the start classes in stop mode, while Limit and Duration have
            // their own classes; any other type leaves StopViewModel as it was.
            switch (type)
            {
                case StopType.OneBit:
                    StopViewModel = new Quasator1BitStartStop(StartOrStop.Stop, Meter, _device);
                    Children.Add(StopViewModel);
                    break;
                case StopType.Time:
                    StopViewModel = new QuasatorTimeStartStopViewModel(StartOrStop.Stop, Meter, _device);
                    Children.Add(StopViewModel);
                    break;
                case StopType.Limit:
                    StopViewModel = new QuasatorLimitStop(Meter, _device);
                    Children.Add(StopViewModel);
                    break;
                case StopType.Duration:
                    StopViewModel = new QuasatorDurationStop(Meter, _device);
                    Children.Add(StopViewModel);
                    break;
            }
        }
    }
}
