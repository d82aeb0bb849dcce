/*
 * Inputs view model that passes the constant 12 and the communication controller to
 * HvacInputsViewModel.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Hvac.ViewModels
{
    public class TwelveInputsViewModel : HvacInputsViewModel
    {
        public TwelveInputsViewModel(ICommunicationController communicationController) : base(12,
            communicationController)
        {
        }
    }
}
