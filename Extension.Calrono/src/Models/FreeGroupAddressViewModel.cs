/*
 * The filter table's group addresses in the free format, one flat number each.
 */
using System.Collections.ObjectModel;
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class FreeGroupAddressViewModel : ViewModelBase
    {
        private bool _hasEntries;

        public bool HasEntries
        {
            get => _hasEntries;
            private set
            {
                _hasEntries = value;
                OnPropertyChanged(nameof(HasEntries));
            }
        }

        public ObservableCollection<GroupAddressFree> GroupAddresses { get; } = new ObservableCollection<GroupAddressFree>();

        public void Add(GroupAddressFree groupAddress)
        {
            GroupAddresses.Add(groupAddress);
            HasEntries = true;
        }

        public void Clear()
        {
            GroupAddresses.Clear();
            HasEntries = false;
        }

        public void Expand() => SetExpanded(true);

        public void Collapse() => SetExpanded(false);

        private void SetExpanded(bool isExpanded)
        {
            foreach (var groupAddress in GroupAddresses)
                groupAddress.IsExpanded = isExpanded;
        }
    }
}
