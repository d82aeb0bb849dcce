/*
 * Base for status tabs. It keeps the device and owns a basic status view model built from that
 * device. It also holds the reset-and-control view model that the owning device view model
 * assigns, and entering the tab asks the device to schedule a status refresh.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;

namespace lanleLor.Quasator.ViewModels
{
    abstract class EnergyDeviceStatusViewModelBase : TabItemViewModelBase
    {
        protected readonly IEnergyDevice Device;
        private ViewModelBase _resetAndControlViewModel;

        public ViewModelBase ResetAndControlViewModel
        {
            get { return _resetAndControlViewModel; }
            set
            {
                _resetAndControlViewModel = value;
                OnPropertyChanged("ResetAndControlViewModel");
            }
        }
        
        public ViewModelBase EnergyBasicStatusViewModel { get; }

        protected EnergyDeviceStatusViewModelBase(IEnergyDevice device)
        {
            Device = device;
            EnergyBasicStatusViewModel = new EnergyBasicStatusViewModel(device);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            Device.ScheduleStatusRefresh();
        }
    }
}
