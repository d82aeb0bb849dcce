/*
 * Pairs a channel number with a display name made of the localized word "Channel" and the channel
 * rendered through 'A'.Offset, for a selection list.
 */
using lanleLor.Base.Localization;
using lanleLor.Utils;

namespace Extension.Uds.ViewModels
{
    public class ChannelListBoxItemViewModel
    {
        public byte Channel { get; }

        public string UserFriendlyName { get; }

        public ChannelListBoxItemViewModel(byte channel)
        {
            Channel = channel;
            UserFriendlyName = $"{LocalizableStrings.Instance["Channel"].ToString()} {'A'.Offset(channel)}";
        }
    }
}
