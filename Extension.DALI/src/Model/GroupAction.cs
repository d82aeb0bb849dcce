/*
 * Event data describing one action on a device within a group on a channel, with a short text form
 * for display or logging.
 */
using System;

namespace Extension.DALI.Model
{
    public class GroupAction : EventArgs
    {
        public byte Channel { get; }
        public byte GroupNumber { get; }
        public byte DeviceNumber { get; }
        public GroupActionType ActionType { get; }

        /// <summary>
        /// deviceNumber comes before groupNumber here, the opposite order from the properties and
        /// ToString, so positional callers must keep that order.
        /// </summary>
        public GroupAction(byte channel, byte deviceNumber, byte groupNumber, GroupActionType actionType) : base()
        {
            Channel = channel;
            DeviceNumber = deviceNumber;
            GroupNumber = groupNumber;
            ActionType = actionType;
        }

        public override string ToString()
        {
            return $"Ch: {Channel}, Gr: {GroupNumber}, Dev: {DeviceNumber}, Action: {ActionType}";
        }
    }
}
