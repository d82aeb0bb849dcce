/*
 * Holds one cell of the binary-search visualization: a fixed index and a status that starts as
 * NotUsed, raises a change notification on every set, and can only be set from within this
 * assembly.
 */
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels.BinarySearch
{
    public class BinarySearchVisualizationItemViewModel :  ViewModelBase
    {
        private ItemStatus _itemStatus;

        public int Index { get; }

        public ItemStatus ItemStatus
        {
            get => _itemStatus;
            internal set
            {
                _itemStatus = value;
                OnPropertyChanged(nameof(ItemStatus));
            }
        }

        public BinarySearchVisualizationItemViewModel(int index)
        {
            Index = index;
            ItemStatus = ItemStatus.NotUsed;
        }
    }
}
