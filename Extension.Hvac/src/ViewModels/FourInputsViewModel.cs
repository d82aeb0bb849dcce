/*
 * Inputs view model that passes the constant 4 and the communication controller to
 * HvacInputsViewModel.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Hvac.ViewModels
{
    public class FourInputsViewModel : HvacInputsViewModel
    {
        public FourInputsViewModel(ICommunicationController communicationController) : base(4,
            communicationController)
        {
        }
    }
}
