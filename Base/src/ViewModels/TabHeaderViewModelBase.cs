/*
 * Bindable state of a tab header: enabled and selected flags, an update-notification flag, a
 * channel list, and a string list with its selected index and item. Visibility follows IsSelected,
 * so a header shows only while its tab is selected.
 */
using System.Collections.Generic;
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.ViewModels
{
    public abstract class TabHeaderViewModelBase : ViewModelBase
    {
        private ChannelsListViewModel _channelsListViewModel;
        private bool _isTabEnabled;
        private int _selectedIndex;
        private string _selectedItem;
        private bool _isSelected;
        private bool _isUpdatesNotificationEnabled;
        private IEnumerable<string> _items;

        public ChannelsListViewModel ChannelsList
        {
            get { return _channelsListViewModel; }
            set
            {
                _channelsListViewModel = value;
                OnPropertyChanged(nameof(ChannelsList));
            }
        }

        public bool IsUpdatesNotificationEnabled
        {
            get { return _isUpdatesNotificationEnabled; }
            set
            {
                _isUpdatesNotificationEnabled = value;
                OnPropertyChanged(nameof(IsUpdatesNotificationEnabled));
            }
        }

        public bool IsTabEnabled
        {
            get { return _isTabEnabled; }
            set
            {
                _isTabEnabled = value;
                OnPropertyChanged(nameof(IsTabEnabled));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // Visibility is derived from IsSelected, so it is announced together with it.
                OnPropertyChanged(nameof(Visibility));
            }
        }

        /// <summary>
        /// Collapsed rather than hidden, so an unselected header takes no layout space.
        /// </summary>
        public Visibility Visibility => IsSelected ? Visibility.Visible : Visibility.Collapsed;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Equal values return early without a notification, while the other setters here
                // always notify.
                if (_selectedIndex == value)
                    return;

                _selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        /// <summary>
        /// Stored separately from SelectedIndex; nothing here keeps the two in step.
        /// </summary>
        public string SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public IEnumerable<string> Items
        {
            get { return _items; }            
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }


        protected TabHeaderViewModelBase()
        {
            // The update notification starts off for every header.
            IsUpdatesNotificationEnabled = false;
        }

    }

}
