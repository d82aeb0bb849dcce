/*
 * Holds one logged value row, keyed by the device's item index, and shows "-" until a value
 * arrives.
 */
using System;
using System.Linq.Expressions;
using lanleLor.Base.ViewModels;

namespace lanleLor.Wzs.ViewModels
{
    public class MemoryValueItemViewModel : ViewModelBase
    {
        private string _value;
        private string _dayOfWeekAndTime;

        public MemoryValueItemViewModel(byte index)
        {
            Value = "-";
            Index = index;
        }

        public byte Index { get; private set; }
        public string Label { get; internal set; }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(() => Value);
            }
        }

        public DateTime Timestamp { get; private set; }

        public string DayOfWeekAndTime
        {
            // Label, the index padded to two digits and the stored text form one line: for Label
            // "Value", index 3 and text "X" it reads "Value 03 - X".
            get { return string.Format("{0} {1:D2} - {2}", Label, Index, _dayOfWeekAndTime); }
            set { 
                _dayOfWeekAndTime = value;
                OnPropertyChanged(() => DayOfWeekAndTime);
            }
        }
    }
}
