/*
 * View model whose single command starts or stops one meter on the device.
 */
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels.Metrics
{
    internal class Quasator1BitStartStop : MeterViewModelBase
    {
        public Quasator1BitStartStop(StartOrStop mode, Meter meter, IEnergyDevice device)
            : base(meter, device)
        {
            Mode = mode;
            
            // The lambda captures the constructor's mode, so later changes to Mode do not change
            // which call the command makes.
            Command = new DelegateBasedCommand(() =>
            {
                if(mode == StartOrStop.Start)
                    device.StartMeter(meter);
                else
                    device.StopMeter(meter);
            });
        }

        #region Properties

        public StartOrStop Mode { get; set; }
        public ICommand Command { get; protected set; }

        #endregion
    }
}
