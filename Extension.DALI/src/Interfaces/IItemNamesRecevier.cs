/*
 * Receives the name of a group or slave on a channel.
 */
namespace Extension.DALI.Interfaces
{
    public interface IItemNamesRecevier
    {
        void SetGroupName(byte channel, int group, string name);
        void SetSlaveName(byte channel, int slave, string name);
    }
}
