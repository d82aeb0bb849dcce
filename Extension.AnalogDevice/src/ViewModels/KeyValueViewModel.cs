/*
 * Bindable name and value pair for showing a labeled entry; both setters raise a change
 * notification on every assignment.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class KeyValueViewModel : ViewModelBase
    {
        private string _name;

        /// <summary>
        /// Typed object so any value type can be bound; the view decides how to format it.
        /// </summary>
        private object _value;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
