/*
 * Holds a list of tab items and the selected one, and lets subclasses react to selection changes
 * by overriding a hook.
 */
using System.Collections.Generic;
using Extension.Elvotix.Devices;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public class TabViewModel : TabItemViewModelBase
    {
        private TabItemViewModel _selectedItem;
        
        protected SasDevice Device { get; }
        public List<TabItemViewModel> Items { get; protected set; }
        
        public TabItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The hook runs before the field changes, so it receives the previous item (null
                // on the first selection) together with the new one.
                OnSelectedItemChanged(_selectedItem, value);
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public virtual void OnSelectedItemChanged(TabItemViewModel oldItem, TabItemViewModel newItem)
        { }

        public TabViewModel(SasDevice device)
        {
            Device = device;
        }
    }
}
