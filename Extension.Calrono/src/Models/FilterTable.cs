/*
 * Holds the filter-table view in four sub-views: individual addresses, free group addresses, and
 * two-level and three-level group address tables. The Add overloads route an address to the view
 * that matches its type and then refresh HasEntries. Clear, Expand and Collapse fan out to the
 * sub-views.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class FilterTable : ViewModelBase
    {
        private bool _hasEntries;
        private bool _isExpanded;

        private IndividualAddressViewModel _individualAddress;

        /// <summary>
        /// The sub-view setters ignore assignment of the instance already held and raise no
        /// PropertyChanged.
        /// </summary>
        public IndividualAddressViewModel IndividualAddress
        {
            get => _individualAddress;
            set
            {
                if (ReferenceEquals(_individualAddress, value))
                    return;

                _individualAddress = value;
            }
        }

        private FreeGroupAddressViewModel _freeGroupAddress;

        public FreeGroupAddressViewModel FreeGroupAddress
        {
            get => _freeGroupAddress;
            set
            {
                if (ReferenceEquals(_freeGroupAddress, value))
                    return;

                _freeGroupAddress = value;
            }
        }

        private TwoLevelGroupAddressTableViewModel _twoLevelGroupAddressTable;

        public TwoLevelGroupAddressTableViewModel TwoLevelGroupAddressTable
        {
            get => _twoLevelGroupAddressTable;
            set
            {
                if (ReferenceEquals(_twoLevelGroupAddressTable, value))
                    return;
                _twoLevelGroupAddressTable = value;
            }
        }

        private ThreeLevelGroupAddressTableViewModel _threeLevelGroupAddressTable;

        public ThreeLevelGroupAddressTableViewModel ThreeLevelGroupAddressTable
        {
            get => _threeLevelGroupAddressTable;
            set
            {
                if (ReferenceEquals(_threeLevelGroupAddressTable, value))
                    return;
                _threeLevelGroupAddressTable = value;
            }
        }

        /// <summary>
        /// The four sub-views are created up front, and the fan-out methods rely on them being
        /// non-null.
        /// </summary>
        public FilterTable()
        {
            FreeGroupAddress = new FreeGroupAddressViewModel();
            IndividualAddress = new IndividualAddressViewModel();
            TwoLevelGroupAddressTable = new TwoLevelGroupAddressTableViewModel();
            ThreeLevelGroupAddressTable = new ThreeLevelGroupAddressTableViewModel();
        }

        public bool HasEntries
        {
            get => _hasEntries;
            private set
            {
                _hasEntries = value;
                OnPropertyChanged(nameof(HasEntries));
            }
        }

        /// <summary>
        /// ORs each sub-view's own flag, so HasEntries reflects the sub-views' current contents.
        /// </summary>
        public void UpdateHasEntries()
        {
            HasEntries = FreeGroupAddress.HasEntries || IndividualAddress.HasEntries ||
                         TwoLevelGroupAddressTable.HasEntries || ThreeLevelGroupAddressTable.HasEntries;
        }

        /// <summary>
        /// Empties all four sub-views and recomputes HasEntries, but leaves the expanded state as it
        /// was.
        /// </summary>
        public void Clear()
        {
            IndividualAddress.Clear();
            TwoLevelGroupAddressTable.Clear();
            ThreeLevelGroupAddressTable.Clear();
            FreeGroupAddress.Clear();
            UpdateHasEntries();
        }

        /// <summary>
        /// Expands only the three group-address views and records the state.
        /// </summary>
        public void Expand()
        {
            ThreeLevelGroupAddressTable.Expand();
            TwoLevelGroupAddressTable.Expand();
            FreeGroupAddress.Expand();
            _isExpanded = true;
        }

        public void Collapse()
        {
            ThreeLevelGroupAddressTable.Collapse();
            TwoLevelGroupAddressTable.Collapse();
            FreeGroupAddress.Collapse();
            _isExpanded = false;
        }

        /// <summary>
        /// Each Add goes to the view for its address type and then recomputes HasEntries.
        /// </summary>
        public void Add(GroupAddressTwoLevel groupAddressTwoLevel)
        {
            TwoLevelGroupAddressTable.Add(groupAddressTwoLevel);
            UpdateHasEntries();
        }

        public void Add(GroupAddressThreeLevel groupAddress)
        {
            ThreeLevelGroupAddressTable.Add(groupAddress);
            UpdateHasEntries();
        }

        public void Add(GroupAddressFree filteredSubGroup)
        {
            FreeGroupAddress.Add(filteredSubGroup);
            UpdateHasEntries();
        }
    }
}
