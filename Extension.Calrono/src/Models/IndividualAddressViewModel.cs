/*
 * The filter table's individual addresses. The coupler's table filters group addresses only, so
 * nothing is added here; the table clears it with the others.
 */
using System.Collections.ObjectModel;
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class IndividualAddressViewModel : ViewModelBase
    {
        public ObservableCollection<string> IndividualAddresses { get; } = new ObservableCollection<string>();

        public bool HasEntries => IndividualAddresses.Count > 0;

        public void Clear()
        {
            IndividualAddresses.Clear();
            OnPropertyChanged(nameof(HasEntries));
        }
    }
}
