/*
 * Base class for tree nodes that hold a value and child nodes. Setting IsExpanded expands or
 * collapses a node together with its whole subtree.
 */
using System.Collections.ObjectModel;
using lanleLor.Base.ViewModels;

namespace lanleLor.Calrono.ViewModels
{
    public abstract class TreeNodeBaseViewModel : ViewModelBase
    {
        private object _value;
        private bool _isExpanded;

        public ObservableCollection<TreeNodeBaseViewModel> Nodes { get; set; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // The value reaches descendants through their backing field, and each descendant
                // raises PropertyChanged as well.
                PropagateIsExpandedValue(this, value);
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public object Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        protected TreeNodeBaseViewModel()
        {
            // Nodes starts as an empty collection, not null.
            Nodes = new ObservableCollection<TreeNodeBaseViewModel>(); ;
        }

        /// <summary>
        /// Recurses depth-first over Nodes, and a node with no children ends the recursion.
        /// </summary>
        private void PropagateIsExpandedValue(TreeNodeBaseViewModel treeNode, bool isExpanded)
        {
            treeNode._isExpanded = isExpanded;
            if (treeNode != this)
            {
                treeNode.OnPropertyChanged(nameof(IsExpanded));
            }

            if (Nodes != null)
            {
                foreach (var node in treeNode.Nodes)
                {
                    PropagateIsExpandedValue(node, isExpanded);
                }
            }
      
        }
    }
}
