/*
 * Schedules a name read for one group or device on a channel.
 */
using Extension.DALI.Model;

namespace Extension.DALI.Services
{
    public interface INameReader
    {
        void ScheduleNameRead(byte channel, byte itemNumber, GroupOrDevice groupOrDevice);
    }
}
