/*
 * Exposes the parent's address and group collections, and the group column count, to the clear
 * buttons' content.
 */
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public class ClearButtonContentViewModel : ViewModelBase
    {
        public int NoOfColumns
        {
            get
            {
                // Read from the group collection on each access; no change notification is raised
                // for it.
                return Groups.NoOfColumns;
            }
        }

        public DaliAddressCollectionViewModel Addresses { get; private set; }

        public DaliGroupsCollectionViewModel Groups { get; }

        public ClearButtonContentViewModel(DaliAddressesAndGroupsViewModel parent)
        {
            Addresses = parent.Addresses;
            Groups = parent.Groups;
        }
    }
}
