/*
 * Holds four independent Status values, Calculator1 to Calculator4. Each one raises a
 * property-change notification under its own name when set, so bound views update; nothing in the
 * class sets or derives them itself.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    /// <summary>
    /// Each setter raises the notification even when the new status equals the old one, because no
    /// equality check is made.
    /// </summary>
    public class CalculatorViewModel : ViewModelBase
    {
        #region members

        private Status _calculator1;
        private Status _calculator2;
        private Status _calculator3;
        private Status _calculator4;

        #endregion

        #region properties

        public Status Calculator1
        {
            get => _calculator1;
            set
            {
                _calculator1 = value;
                OnPropertyChanged("Calculator1");
            }
        }

        public Status Calculator2
        {
            get => _calculator2;
            set
            {
                _calculator2 = value;
                OnPropertyChanged("Calculator2");
            }
        }

        public Status Calculator3
        {
            get => _calculator3;
            set
            {
                _calculator3 = value;
                OnPropertyChanged("Calculator3");
            }
        }

        public Status Calculator4
        {
            get => _calculator4;
            set
            {
                this._calculator4 = value;
                OnPropertyChanged("Calculator4");
            }
        }

        #endregion
    }
}
