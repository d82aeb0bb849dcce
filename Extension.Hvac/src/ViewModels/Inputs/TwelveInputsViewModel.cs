/*
 * Same as HvacInputsViewModel, with the input count fixed at twelve for the given channel.
 */
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.ViewModels.Inputs
{
    public class TwelveInputsViewModel : HvacInputsViewModel
    {
        public TwelveInputsViewModel(byte channel, IHvacDevice hvacDevice)
            : base(channel, 12, hvacDevice)
        { }
    }
}
