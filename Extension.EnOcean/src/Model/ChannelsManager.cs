/*
 * Owns the 32 channel objects and the current selection. It builds the channels once and selects
 * the first. It routes signal-strength parts to a channel by index, and on request clears the
 * selection flag of every channel but one.
 */
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Interfaces;
using lanleLor.EnOcean.Localization;
using System.Collections.ObjectModel;
using System.Linq;

namespace lanleLor.EnOcean.Model
{
    public class ChannelsManager : NotifyPropertyChanged
    {

        private Channel _channel;
        private string _selectedChannelHeader;

        public ObservableCollection<Channel> Channels { get; private set; }

        public Channel SelectedChannel
        {
            get { return _channel; }
            internal set
            {
                _channel = value;
                // The header shows the channel number one-based, so channel 0 appears as 1; value
                // must not be null, because it is dereferenced here.
                SelectedChannelHeader = string.Format(LocalizableStrings._instance.GetMessage("ChannelsDetails"), value.ChannelIndex + 1);
                OnPropertyChanged("SelectedChannel");
            }
        }

        public string SelectedChannelHeader
        {
            get
            {
                return _selectedChannelHeader;
            }
            private set
            {
                _selectedChannelHeader = value;
                OnPropertyChanged("SelectedChannelHeader");
            }
        }

        public ChannelsManager(IEgaDevice device, ISignalStrengthRenderer signalStrengthRenderer)
        {
            Channels = new ObservableCollection<Channel>(Enumerable.Range(0, Consts.NumberOfChannels).Select(i => new Channel((byte)i, this, device, signalStrengthRenderer)));
            SelectedChannel = Channels.First();
            // The first channel is flagged directly, because the SelectedChannel setter does not
            // touch IsSelected.
            SelectedChannel.IsSelected = true;
        }

        internal void UpdateSignalStrength(byte channelIndex, byte[] rawSignalStrength, byte offset)
        {
            // Indices of 32 and above are ignored.
            if (channelIndex >= Channels.Count) return;
            Channels[channelIndex].UpdateSignalStrength(rawSignalStrength, offset);
        }

        internal void UnselectRemainingChannels(Channel selectedChannel)
        {
            foreach (var channel in Channels)
            {
                // Compares with Equals against the given instance, so only that channel keeps its
                // selection flag.
                if (!channel.Equals(selectedChannel))
                    channel.IsSelected = false;
            }
        }


    }
}
