/*
 * Group statuses as the gateways of the old generation answer them: the first byte holds the channel
 * (low nibble) and the segment of groups (bit 7), each following byte the status of one group.
 */
using Extension.DALI.Interfaces;

namespace Extension.DALI.Communication
{
    public class OldStatusesEventArgs : StatusesEventArgs
    {
        public OldStatusesEventArgs(IDaliDevice daliDevice, byte[] rawData)
        {
            var statuses = CreateForOldDAliDevice(rawData, daliDevice);
            if (statuses == null)
            {
                return;
            }

            Channel = statuses.Channel;
            GroupOrDevice = statuses.GroupOrDevice;
            Offset = statuses.Offset;
            Statuses = statuses.Statuses;
        }
    }
}
