/*
 * Status tab for the EMS device. It inherits the basic status and the refresh on entering the tab,
 * and it turns each output status event into one of three on/off flags held by its
 * StatusBitViewModel.
 */
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels
{
    internal class EmsStatusViewModel : EnergyDeviceStatusViewModelBase
    {
        public StatusBitViewModel StatusBitViewModel { get; }

        public EmsStatusViewModel(IEnergyDevice device) : base(device)
        {
            StatusBitViewModel = new StatusBitViewModel();
            device.OutputStatusRecevied += DeviceOutputStatusRecevied;
        }

        /// <summary>
        /// Index 0, 1 and 2 select phase A, B and C, and any other index is ignored. Any nonzero
        /// RawData counts as set, so 0x05 and 0x01 both give true and only 0 gives false.
        /// </summary>
        private void DeviceOutputStatusRecevied(object sender, OutputStatus e)
        {
            switch (e.Index)
            {
                case 0:
                    StatusBitViewModel.ActivePowerNegativeA.Status = e.RawData != 0;
                    break;
                case 1:
                    StatusBitViewModel.ActivePowerNegativeB.Status = e.RawData != 0;
                    break;
                case 2:
                    StatusBitViewModel.ActivePowerNegativeC.Status = e.RawData != 0;
                    break;
            }
        }
    }
}
