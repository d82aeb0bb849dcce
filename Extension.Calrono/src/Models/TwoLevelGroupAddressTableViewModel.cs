/*
 * The filter table's group addresses as a tree: main group, then the two-level addresses.
 */
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.ViewModels;

namespace lanleLor.Calrono.Models
{
    public class TwoLevelGroupAddressTableViewModel : ViewModelBase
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

        public void Add(GroupAddressTwoLevel groupAddress)
        {
            var mainGroup = Nodes.FirstOrDefault(n => Equals(n.Value, groupAddress.MainGroup));
            if (mainGroup == null)
            {
                mainGroup = new TreeNodeViewModel { Value = groupAddress.MainGroup };
                Nodes.Add(mainGroup);
            }
            mainGroup.Nodes.Add(new TreeLeafViewModel { Value = groupAddress });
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
    }
}
