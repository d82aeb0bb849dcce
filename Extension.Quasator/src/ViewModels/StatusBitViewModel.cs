/*
 * Holds three on/off indicators for negative active power on phases A, B and C. The EMS status tab
 * sets them from output status events.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.Quasator.ViewModels
{
    public class StatusBitViewModel : ViewModelBase
    {
        public StatusViewModel ActivePowerNegativeA { get; }
        public StatusViewModel ActivePowerNegativeB { get; }
        public StatusViewModel ActivePowerNegativeC { get; }

        public StatusBitViewModel()
        {
            ActivePowerNegativeA = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            ActivePowerNegativeB = new StatusViewModel(StatusViewModel.StatusType.OnOff);
            ActivePowerNegativeC = new StatusViewModel(StatusViewModel.StatusType.OnOff);
        }
    }
}
