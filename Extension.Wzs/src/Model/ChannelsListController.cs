/*
 * Switches the extension's channels list on and off, so no other channel can be chosen while the
 * sensor's firmware is written.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;

namespace lanleLor.Wzs.Model
{
    public class ChannelsListController : IChannelsListController
    {
        private readonly IExtension _extension;

        public ChannelsListController(IExtension extension)
        {
            _extension = extension;
        }

        public void EnableChannelsList()
        {
            SetChannelsListEnabled(true);
        }

        public void DisableChannelsList()
        {
            SetChannelsListEnabled(false);
        }

        private void SetChannelsListEnabled(bool isEnabled)
        {
            var channelsList = (_extension as ExtensionBase)?.ChannelsListViewModel;
            if (channelsList != null)
                channelsList.IsEnabled = isEnabled;
        }
    }
}
