/*
 * Exposes the parent's address and group collections to the clear button's content, taken once at
 * construction, along with the groups' column count.
 */
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels.Buttons
{
    public class ClearButtonContentViewModel : ViewModelBase
    {
        public ClearButtonContentViewModel(AddressesAndGroupsViewModel parent)
        {
            Addresses=parent.Addresses;
            Groups = parent.Groups;
        }

        public int NoOfColumns => Groups.NoOfColumns;
        public AddressCollectionViewModel Addresses { get; }
        public GroupsCollectionViewModel Groups { get; }
    }
}
