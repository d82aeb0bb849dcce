/*
 * Supplies the channel navigation for a gateway: one channel, the localized overview entry, which
 * maps by position onto the gateway view model. Selecting a channel index swaps the displayed
 * item, and any out-of-range index falls back to the first entry.
 */
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Localization;
using System.Collections.Generic;

namespace lanleLor.EnOcean.ViewModels
{
    public class NavigationViewModel : ChannelsListViewModel
    {
        private readonly List<ViewModelBase> _items;

        public NavigationViewModel(EnOceanGatewayViewModel enOceanGatewayViewModel, ILocalizableStrings localizableStrings, Base.CommonData commonData)
        {
            _items = new List<ViewModelBase>
            {
                enOceanGatewayViewModel
            };
            ChannelsHeader = LocalizableStrings.Instance.GetString("ChannelsHeader");
            DeviceChannels = new List<string>
            {
                localizableStrings.GetMessage("ChannelOverview")
            };

            // The field already holds 0, so this assignment returns early and never sets
            // CurrentItem; the next line sets it directly.
            SelectedChannel = 0;
            CurrentItem = _items[SelectedChannel];
        }

        private int _selectedChannel;
        public override int SelectedChannel
        {
            get { return _selectedChannel; }
            set
            {
                if (_selectedChannel == value)
                {
                    return;
                }

                // The equality check runs before this clamp, so with the first entry selected,
                // setting 5 still falls through, stores 0 and raises a change notification.
                if (value < 0 || value >= _items.Count)
                {
                    value = 0;
                }

                _selectedChannel = value;
                OnPropertyChanged(() => SelectedChannel);

                CurrentItem = _items[_selectedChannel];
                OnSelectedChannelChanged(CurrentItem);
            }
        }

        private ViewModelBase _currentItem;
        public ViewModelBase CurrentItem
        {
            get { return _currentItem; }
            set
            {
                if (value == _currentItem)
                {
                    return;
                }
                _currentItem = value;
                OnPropertyChanged(() => CurrentItem);
            }
        }

        private void OnSelectedChannelChanged(ViewModelBase currentItem)
        {
        }
    }
}
