/*
 * Keeps the selected top-level tab. A change leaves the old tab, enters the new one, marks the new
 * tab's header selected and notifies listeners.
 */
using System.Collections.ObjectModel;

namespace lanleLor.Base.ViewModels
{
    public abstract class TabbedViewModelBase : ViewModelBase
    {
        private TabViewModelBase _selectedTabItem;

        public ObservableCollection<TabViewModelBase> TabItems { get; protected set; }

        public TabViewModelBase SelectedTabItem
        {
            get { return _selectedTabItem; }
            set
            {
                _selectedTabItem?.OnTabLeave();
                // Null selects the first tab, so TabItems must hold at least one entry when null
                // is assigned.
                _selectedTabItem = value ?? TabItems[0];

                _selectedTabItem.OnTabEnter();

                // A tab without a header returns here. No property change or OnTabSelectionChanged
                // is raised for it, and other headers keep their selection.
                if(_selectedTabItem.TabHeader == null) return;

                _selectedTabItem.TabHeader.IsSelected = true;

                foreach (var tab in TabItems)
                {
                    if (tab != _selectedTabItem)
                    {
                        if(tab.TabHeader != null)
                            tab.TabHeader.IsSelected = false;
                    }
                }


                OnPropertyChanged(nameof(SelectedTabItem));
                OnTabSelectionChanged(_selectedTabItem);
            }
        }

        protected virtual void OnTabSelectionChanged(TabViewModelBase newSelectedTab)
        {

        }


    }
}
