/*
 * Status tab for the Quasator device. Three status byte view models receive the raw values of
 * output status events, indexed 0 to 2, and unpack them into individual indicators. The base class
 * adds the basic status and the refresh on entering the tab.
 */
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels
{
    internal class QuasatorStatusViewModel : EnergyDeviceStatusViewModelBase
    {
        private StatusByteViewModel _byte1Status;
        private StatusByteViewModel _byte2Status;
        private StatusByteViewModel _byte3Status;

        public StatusByteViewModel Byte1Status
        {
            get { return _byte1Status; }
            set
            {
                _byte1Status = value;
                OnPropertyChanged("Byte1Status");
            }
        }
        public StatusByteViewModel Byte2Status
        {
            get { return _byte2Status; }
            set
            {
                _byte2Status = value;
                OnPropertyChanged("Byte2Status");
            }
        }
        public StatusByteViewModel Byte3Status
        {
            get { return _byte3Status; }
            set
            {
                _byte3Status = value;
                OnPropertyChanged("Byte3Status");
            }
        }

        public QuasatorStatusViewModel(IEnergyDevice device) : base(device)
        {
            _byte1Status = new StatusByteViewModel();
            _byte2Status = new StatusByteViewModel();
            _byte3Status = new StatusByteViewModel();

            device.OutputStatusRecevied += DeviceOutputStatusRecevied;
        }

        /// <summary>
        /// Index 0, 1 and 2 go to Byte1Status, Byte2Status and Byte3Status, and other indexes are
        /// dropped. The whole RawData is passed on unchanged. For example, 0x400801 sets three
        /// indicators in that byte view model and clears all the others.
        /// </summary>
        private void DeviceOutputStatusRecevied(object sender, OutputStatus e)
        {
            switch (e.Index)
            {
                case 0:
                    Byte1Status.InternalValue = e.RawData; 
                    break;
                case 1:
                    Byte2Status.InternalValue = e.RawData;
                    break;
                case 2:
                    Byte3Status.InternalValue = e.RawData;
                    break;
            }
        }
    }
}
