/*
 * Backs the extra buttons of the device-busy dialog; its Ignore only forwards to the owning
 * DaliDeviceBusyViewModel.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class DaliDeviceBusyAdditionalButtonsViewModel : ViewModelBase
    {
        private readonly DaliDeviceBusyViewModel _parent;

        public DaliDeviceBusyAdditionalButtonsViewModel(DaliDeviceBusyViewModel parent)
        {
            _parent = parent;
        }

        public void Ignore()
        {
            _parent.Ignore();
        }
    }
}
