/*
 * Passes the channel and a caller-chosen input count straight to HvacInputsViewModel.
 */
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class MultipleInputsViewModel : HvacInputsViewModel
    {
        public MultipleInputsViewModel(byte channel, byte numberOfInputs, IHvacDevice hvacDevice)
            : base(channel, numberOfInputs, hvacDevice)
        { }
    }
}
