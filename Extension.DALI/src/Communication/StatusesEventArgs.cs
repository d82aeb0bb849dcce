/*
 * Decodes a status frame into Status objects together with channel, group-or-device kind and
 * offset. It supports an old layout, which needs the device model to look up group configurations,
 * and a new layout that decodes from the bytes alone.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.Communication
{
    public class StatusesEventArgs
    {
        public byte Channel { get; protected set; }
        public GroupOrDevice GroupOrDevice { get; protected set; }
        public byte Offset { get; protected set; }
        public IEnumerable<Status> Statuses { get; protected set; }

        protected StatusesEventArgs() { }

        public static StatusesEventArgs CreateForOldDAliDevice(byte[] rawData, IDaliDevice daliDevice)
        {
            // The channel is the low nibble of byte 0.
            byte channel = (byte)(rawData[0] & 0x0F);

            // A channel above NumberOfDaliOutputs yields null instead of event args, so callers
            // must handle null.
            if (channel > daliDevice.NumberOfDaliOutputs)
            {
                return null;
            }

            return new StatusesEventArgs
            {
                Channel = channel,
                GroupOrDevice = GroupOrDevice.Group,
                Offset = (byte)(8 * ((rawData[0] & 0x80) >> 7)),
                Statuses = rawData.Skip(1).Select((b, it) => Status.CreateStatusForOldDaliDevice(channel, (byte)it, b, daliDevice.Outputs.ElementAt(channel).DaliGroups.ElementAt(it).GroupConfiguration)).ToList()
            };
        }

        public static StatusesEventArgs CreateForNewDaliDevice(byte[] rawData)
        {
            byte groupOrDevice = (byte)((rawData[2] & 0x80) >> 7);
            byte channel = rawData[1];
            byte offset = (byte)(rawData[2] & 0x7F);

            // The shifted bit is already 0 or 1, so this maps 1 to Group and 0 to Device.
            GroupOrDevice go = (GroupOrDevice)(groupOrDevice == 1 ? 1 : 0);

            return new StatusesEventArgs
            {
                Channel = channel,
                GroupOrDevice = go,
                Offset = offset,
                Statuses = rawData.Skip(3).Select((rawByte, iterator) => Status.CreateStatusForNewDaliDevice(channel, (byte)(offset + iterator), go, rawByte)).ToList()
            };
        }
    }
}
