/*
 * Holds the connection-layer view model currently chosen for setup and tells bound views when it
 * changes.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels
{
    public class CommunicationLayerSetupViewModel : ViewModelBase
    {
        private ViewModelBase _selectedCommunicationLayerViewModel;

        public ViewModelBase SelectedCommunicationLayerViewModel
        {
            get { return _selectedCommunicationLayerViewModel; }
            // Raises the change notice on every assignment, even when the same instance is set
            // again.
            set
            {
                _selectedCommunicationLayerViewModel = value;
                OnPropertyChanged("SelectedCommunicationLayerViewModel");
            }
        }
    }
}
