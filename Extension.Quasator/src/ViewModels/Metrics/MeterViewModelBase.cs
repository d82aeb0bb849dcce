/*
 * Base for the per-meter start and stop view models; it holds the meter they act on and the device
 * that receives their commands.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels.Metrics
{
    internal abstract class MeterViewModelBase : ViewModelBase
    {
        protected Meter Meter { get; }
        protected IEnergyDevice Device { get; }


        protected MeterViewModelBase(Meter meter, IEnergyDevice device)
        {
            Meter = meter;
            Device = device;
        }
    }
}
