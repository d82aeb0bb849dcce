/*
 * Supplies the single-entry channel list for the device's left menu and keeps the parent view
 * model's current page in step with the selected channel. Changing the selection also publishes
 * the help page that matches the page now shown.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Svs.ViewModels
{
    public class SvsNavigationViewModel : ChannelsListViewModel
    {
        public IEventAggregator EventAggregator { get; set; }

        private int _selectedChannel;

        private readonly List<string> _helpFiles;

        private readonly SvsViewModel _parent;

        private readonly List<string> _deviceChannels;

        public SvsNavigationViewModel(SvsViewModel parent, IConnectionController connectionController, IEventAggregator eventAggregator, List<string> helpFiles)
        {
            _helpFiles = helpFiles;
            _parent = parent;
            EventAggregator = eventAggregator;
            ConnectionController = connectionController;
            NumberOfChannels = 1;
            // One entry, matching NumberOfChannels = 1, so index 0 is the only valid selection.
            _deviceChannels = new List<string> { (string)LocalizableStrings.Messages["LeftMenuDevice"] };
            ChannelsHeader = lanleLor.Base.Localization.LocalizableStrings.Instance.GetString("ChannelsHeader");
        }

        public override List<string> DeviceChannels { get { return _deviceChannels; } }

        public override int SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }
            set
            {
                // Ignored when unchanged or when no connection controller is set; out-of-range
                // values fall back to 0.
                if (_selectedChannel == value || ConnectionController == null)
                    return;
                if (value < 0 || value >= NumberOfChannels)
                    value = 0;
                _selectedChannel = value;
                OnPropertyChanged(() => SelectedChannel);
                // The parent's Items must have an entry at this index, and CurrentItem is set
                // before the help lookup because that lookup reads it.
                _parent.CurrentItem = _parent.Items[_selectedChannel];
                OnSelectedChannelChanged(_parent.CurrentItem);
                _parent.SelectedChannel = value;
            }
        }

        private void OnSelectedChannelChanged(ViewModelBase currentItem)
        {
            // The first help file belongs to the device page and the second to any other page, so
            // helpFiles needs two entries once a non-device page is shown; an empty name publishes
            // nothing, and new Uri throws on a string that is not a valid URI.
            var helpFile = currentItem is SvsDeviceViewModel ? _helpFiles[0] : _helpFiles[1];
            if (!string.IsNullOrEmpty(helpFile))
            {
                EventAggregator.GetEvent<HelpChangeEvent>().Publish(new System.Uri(helpFile));
            }
        }
    }
}
