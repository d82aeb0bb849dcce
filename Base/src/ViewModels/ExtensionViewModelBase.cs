/*
 * Holds a list of tab view models and changes the current one when the channel index changes. The
 * outgoing tab is left and the incoming tab is entered on every real change.
 */
using System.Collections.Generic;

namespace lanleLor.Base.ViewModels
{
    public abstract class ExtensionViewModelBase : ViewModelBase
    {
        protected int SelectedChannel;
        private TabItemViewModelBase _currentViewModel;

        public List<TabItemViewModelBase> ExtensionTabsViewModels { get; protected set; }

        public TabItemViewModelBase CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {
                // Assigning the same tab again does nothing, so OnLeave and OnEnter do not fire
                // twice. Sameness is decided by Equals, so an override on the tab type controls
                // it.
                if (_currentViewModel != null && _currentViewModel.Equals(value))
                {
                    return;
                }

                _currentViewModel?.OnLeave();
                _currentViewModel = value;
                _currentViewModel?.OnEnter();
                OnPropertyChanged(nameof(CurrentViewModel));
            }
        }
        public virtual int Channel
        {
            get { return SelectedChannel; }
            set
            {
                SelectedChannel = value;
                // The channel is used directly as an index into the tab list, so it must be in
                // range. An out-of-range value throws after SelectedChannel has already been
                // stored.
                CurrentViewModel = ExtensionTabsViewModels[value];
                OnPropertyChanged(nameof(Channel));
            }
        }

    }
}
