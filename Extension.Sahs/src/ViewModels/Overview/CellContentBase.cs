/* One cell of an overview row: the value shown for one output. */
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class CellContent : ViewModelBase
    {
        private object _value;

        public CellContent(byte associatedOutput)
        {
            AssociatedOutput = associatedOutput;
        }

        public byte AssociatedOutput { get; }

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
