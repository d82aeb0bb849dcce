/*
 * Turns the channels list on and off with two separate calls.
 */
namespace lanleLor.Wzs.Model
{
    public interface IChannelsListController
    {
        void EnableChannelsList();
        void DisableChannelsList();
    }
}
