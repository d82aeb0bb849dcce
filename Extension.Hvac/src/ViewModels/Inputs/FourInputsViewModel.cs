/*
 * Derives from HvacInputsViewModel by fixing the base constructor's second argument at 4 and
 * passing the channel and device through unchanged.
 */
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class FourInputsViewModel : HvacInputsViewModel
    {
        public FourInputsViewModel(byte channel, IHvacDevice hvacDevice) : base(channel, 4, hvacDevice) {}
    }
}
