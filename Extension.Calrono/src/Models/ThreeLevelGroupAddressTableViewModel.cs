/*
 * The filter table's group addresses as a tree: main group, middle group, then the addresses.
 */
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class ThreeLevelGroupAddressTableViewModel : ViewModelBase
    {
        private bool _hasEntries;

        public ObservableCollection<TreeNodeBaseViewModel> Nodes { get; } = new ObservableCollection<TreeNodeBaseViewModel>();

        public bool HasEntries
        {
            get => _hasEntries;
            private set
            {
                _hasEntries = value;
                OnPropertyChanged(nameof(HasEntries));
            }
        }

        public void Add(GroupAddressThreeLevel groupAddress)
        {
            var middleGroup = GetOrAddNode(GetOrAddNode(Nodes, groupAddress.MainGroup).Nodes, groupAddress.MiddleGroup);
            middleGroup.Nodes.Add(new TreeLeafViewModel { Value = groupAddress });
            HasEntries = true;
        }

        public void Clear()
        {
            Nodes.Clear();
            HasEntries = false;
        }

        public void Expand() => SetExpanded(true);

        public void Collapse() => SetExpanded(false);

        private void SetExpanded(bool isExpanded)
        {
            foreach (var node in Nodes)
                node.IsExpanded = isExpanded;
        }

        private static TreeNodeBaseViewModel GetOrAddNode(ObservableCollection<TreeNodeBaseViewModel> nodes, int group)
        {
            var node = nodes.FirstOrDefault(n => Equals(n.Value, group));
            if (node == null)
            {
                node = new TreeNodeViewModel { Value = group };
                nodes.Add(node);
            }
            return node;
        }
    }
}
