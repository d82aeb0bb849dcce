/*
 * Holds device-level status flags for one gateway channel as bindable properties. Each property
 * raises change notification only when its value actually changes. Visibility is fixed at
 * construction from whether the device description reports device status, and the flags are set
 * from outside.
 */
using System.Linq.Expressions;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public class DaliDeviceStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// The flags are nullable, so a third state with no value is kept apart from an explicit
        /// false. Comparing bool? values with == treats null as equal to null, so setting null
        /// twice notifies only once.
        /// </summary>
        private bool? _testModeOperationActive;
        private bool? _auxVoltageFail;
        private bool? _daliVoltageFail;
        private bool? _moreThan64DevicesDetected;
        private bool _isVisibile;

        public DaliDeviceStatusViewModel(bool hasDeviceStatus)
        {
            // Goes through the property, so a true argument raises a notification while false
            // matches the default and raises none.
            IsVisibile = hasDeviceStatus;
        }

        public bool? TestModeOperationActive
        {
            get { return _testModeOperationActive; }
            set
            {
                if (_testModeOperationActive == value)
                {
                    return;
                }

                _testModeOperationActive = value;
                OnPropertyChanged(() => TestModeOperationActive);
            }
        }

        public bool? AuxVoltageFail
        {
            get { return _auxVoltageFail; }
            set
            {
                if (_auxVoltageFail == value)
                {
                    return;
                }

                _auxVoltageFail = value;
                OnPropertyChanged(() => AuxVoltageFail);
            }
        }

        public bool? DaliVoltageFail
        {
            get { return _daliVoltageFail; }
            set
            {
                if (_daliVoltageFail == value)
                {
                    return;
                }

                _daliVoltageFail = value;
                OnPropertyChanged(() => DaliVoltageFail);
            }
        }

        public bool? MoreThan64DevicesDetected
        {
            get { return _moreThan64DevicesDetected; }
            set
            {
                if (_moreThan64DevicesDetected == value)
                {
                    return;
                }

                _moreThan64DevicesDetected = value;
                OnPropertyChanged(() => MoreThan64DevicesDetected);
            }
        }

        public bool IsVisibile
        {
            get { return _isVisibile; }
            set
            {
                if (_isVisibile == value)
                {
                    return;
                }
                _isVisibile = value;
                OnPropertyChanged(() => IsVisibile);
            }
        }
    }
}
