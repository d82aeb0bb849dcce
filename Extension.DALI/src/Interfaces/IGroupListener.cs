/*
 * Notified when a device on a channel joins or leaves a group.
 */
namespace Extension.DALI.Interfaces
{
    public interface IGroupListener
    {
        void OnAddedToGroup(byte channel, byte deviceNumber, byte groupNumber);
        void OnRemovedFromGroup(byte channel, byte deviceNumber, byte groupNumber);
    }
}
