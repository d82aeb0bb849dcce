/*
 * Two-step meter reset. EnableResetCommand unlocks reset on the device and sets ResetEnabled.
 * ResetMeterCommand then resets the meters, locks reset again and clears ResetEnabled.
 */
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;

namespace lanleLor.Quasator.ViewModels
{
    public class ResetingMetersViewModel : ViewModelBase
    {
        protected readonly IEnergyDevice Device;

        public ICommand EnableResetCommand { get; }
        public ICommand ResetMeterCommand { get; }

        private bool _resetEnabled;
        public bool ResetEnabled
        {
            get { return _resetEnabled; }
            set
            {
                // An unchanged value raises no notification, so the constructor's assignment of
                // false, which equals the field's default, is silent.
                if (_resetEnabled == value)
                    return;
                _resetEnabled = value;
                OnPropertyChanged("ResetEnabled");
            }
        }

        public ResetingMetersViewModel(IEnergyDevice device)
        {
            Device = device;
            EnableResetCommand = new DelegateBasedCommand(() => EnableReset(true));
            ResetMeterCommand = new DelegateBasedCommand(ResetMetersCommand);
            ResetEnabled = false;
        }

        private void EnableReset(bool enable)
        {
            Device.EnableReset(enable);
            ResetEnabled = true;
        }

        private void ResetMetersCommand()
        {
            Device.ResetMeters();
            // EnableReset sets ResetEnabled to true whatever its argument is, so the next line is
            // needed to leave it false after the reset.
            EnableReset(false);
            ResetEnabled = false;
        }
    }
}
