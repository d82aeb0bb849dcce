/*
 * Bindable system status for the device: the status byte, undervoltage and four inputs named A to
 * D, each a Status that raises a change notification on every set. The device is kept for derived
 * classes and is not read here.
 */
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class GeneralSystemViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Protected and settable, so derived classes can read or replace the device after
        /// construction.
        /// </summary>
        protected IAnalogDevice Device;
        private Status _statusByte;

        private Status _undervoltage;

        private Status _statusOfInputA;

        private Status _statusOfInputB;

        private Status _statusOfInputC;

        private Status _statusOfInputD;

        /// <summary>
        /// The setter has no equality check, so assigning the current value still notifies
        /// bindings.
        /// </summary>
        public Status StatusByte
        {
            get { return _statusByte; }
            set
            {
                _statusByte = value;
                OnPropertyChanged(nameof(StatusByte));
            }
        }

        public Status Undervoltage
        {
            get { return _undervoltage; }
            set
            {
                _undervoltage = value;
                OnPropertyChanged(nameof(Undervoltage));
            }
        }

        public Status StatusOfInputA
        {
            get { return _statusOfInputA; }
            set
            {
                _statusOfInputA = value;
                OnPropertyChanged(nameof(StatusOfInputA));
            }
        }

        public Status StatusOfInputB
        {
            get { return _statusOfInputB; }
            set
            {
                _statusOfInputB = value;
                OnPropertyChanged(nameof(StatusOfInputB));
            }
        }

        public Status StatusOfInputC
        {
            get { return _statusOfInputC; }
            set
            {
                _statusOfInputC = value;
                OnPropertyChanged(nameof(StatusOfInputC));
            }
        }

        public Status StatusOfInputD
        {
            get { return _statusOfInputD; }
            set
            {
                _statusOfInputD = value;
                OnPropertyChanged(nameof(StatusOfInputD));
            }
        }


        /// <summary>
        /// Stores only the device; all statuses keep the Status default until a caller sets them.
        /// </summary>
        public GeneralSystemViewModelBase(IAnalogDevice device)
        {
            Device = device;
        }
    }
}
