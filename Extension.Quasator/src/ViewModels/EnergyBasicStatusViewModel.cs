/*
 * Holds two status indicators, microcontroller active and frequency error, and updates them from
 * raw device events decoded as single booleans. Every status tab builds its own instance, so each
 * instance subscribes separately to the same two device events.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;

namespace lanleLor.Quasator.ViewModels
{
    internal class EnergyBasicStatusViewModel : ViewModelBase
    {
        private StatusViewModel _microControllerActive;
        public StatusViewModel MicroControllerActive
        {
            get { return _microControllerActive; }
            set
            {
                _microControllerActive = value;
                OnPropertyChanged("MicroControllerActive");
            }
        }


        private StatusViewModel _frequencyError;
        public StatusViewModel FrequencyError
        {
            get { return _frequencyError; }
            set
            {
                _frequencyError = value;
                OnPropertyChanged("FrequencyError");
            }
        }

        /// <summary>
        /// The handlers write through the backing fields. Only the Status of the existing
        /// StatusViewModel objects changes, so the two properties keep the same instances and raise
        /// no change notification of their own.
        /// </summary>
        public EnergyBasicStatusViewModel(IEnergyDevice device)
        {
            _microControllerActive = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            _frequencyError = new StatusViewModel(StatusViewModel.StatusType.ErrorNoError);

            device.MicrocontrollerStatusRecevied += DeviceMicrocontrollerStatusRecevied;
            device.FrequencyErrorStatuReceived += DeviceFrequencyErrorStatuReceived;
        }

        private void DeviceFrequencyErrorStatuReceived(object sender, byte[] data)
        {
            // DecodeB1 reduces the raw payload to the one boolean that the indicator shows.
            _frequencyError.Status = DataPointTypesConverter.DecodeB1(data, false);
        }

        private void DeviceMicrocontrollerStatusRecevied(object sender, byte[] data)
        {
            _microControllerActive.Status = DataPointTypesConverter.DecodeB1(data, false);
        }
    }
}
