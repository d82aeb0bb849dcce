// Stand-in for LiveCharts 0.9 (not served): a value that tells its chart when it changes.
using System.ComponentModel;

namespace LiveCharts.Defaults
{
    public class ObservableValue : INotifyPropertyChanged
    {
        private double _value;

        public ObservableValue()
        {
        }

        public ObservableValue(double value)
        {
            _value = value;
        }

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
