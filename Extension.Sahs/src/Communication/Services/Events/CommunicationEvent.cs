/*
 * Splits a response into per-channel values. The bytes of data after the first four are cut into
 * values of one, two or four bytes, chosen by T or by byteListCount. Each value is paired with the
 * channel formed from the first two bytes of the next three-byte entry of
 * channelsAndIndexesPayload. The four small classes are the read-only holders the constructor
 * creates, one for each value type.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Utils;

namespace Extension.Elvotix.Communication.Services.Events
{
    public class CommunicationEvent<T>
    {
        /// <summary>
        /// With byteListCount 0, T picks the width (byte, ushort or uint); any other T leaves
        /// ChannelsValues empty. A non-zero byteListCount selects the byte-array branch, where only
        /// 4 is handled; any other count also leaves the list empty.
        /// </summary>
        public CommunicationEvent(byte[] data, List<byte> channelsAndIndexesPayload, int byteListCount = 0, int part = 0)
        {
            ChannelsValues = new List<IChannelValue<T>>();
            RawData = data;
            Part = part;

            // Values start at offset 4. The payload must hold one three-byte entry per value, or
            // indexing it throws.
            var indexes = data.Skip(4).ToList();

            if (typeof(T) == typeof(byte) && byteListCount == 0)
            {
                for (var i = 0; i < indexes.Count; i++)
                {
                    ChannelsValues.Add(new ByteChannelValue(BigEndian.Create(channelsAndIndexesPayload[0], channelsAndIndexesPayload[1]), indexes[i]) as IChannelValue<T>);
                    // Reassigning drops the entry just used, so the next value takes the next
                    // channel. The third byte of each entry is never read, and the caller's list
                    // is unchanged because Skip builds a new sequence.
                    channelsAndIndexesPayload = channelsAndIndexesPayload.Skip(3).ToList();
                }
            }

            else if (typeof(T) == typeof(ushort) && byteListCount == 0)
            {
                // Steps two bytes per value, so an odd number of value bytes makes indexes[i + 1]
                // throw. For example, value bytes 0x01,0x2C,0x00,0x05 with payload entries for
                // channels A and B give two values: 0x01,0x2C on A and 0x00,0x05 on B.
                for (var i = 0; i < indexes.Count; i += 2)
                {
                    ChannelsValues.Add(new UshortChannelValue(BigEndian.Create(channelsAndIndexesPayload[0], channelsAndIndexesPayload[1]), BigEndian.Create(indexes[i], indexes[i + 1])) as IChannelValue<T>);
                    channelsAndIndexesPayload = channelsAndIndexesPayload.Skip(3).ToList();
                }
            }

            else if (typeof(T) == typeof(uint) && byteListCount == 0)
            {
                // Four bytes per value, so the number of value bytes must be a multiple of four.
                for (var i = 0; i < indexes.Count; i += 4)
                {
                    ChannelsValues.Add(new UintChannelValue(BigEndian.Create(channelsAndIndexesPayload[0], channelsAndIndexesPayload[1]), BigEndian.Create(indexes[i], indexes[i + 1], indexes[i + 2], indexes[i + 3])) as IChannelValue<T>);
                    channelsAndIndexesPayload = channelsAndIndexesPayload.Skip(3).ToList();
                }
            }
            else if (byteListCount != 0)
            {
                switch (byteListCount)
                {
                    case 4:
                        for (var i = 0; i < indexes.Count; i += 4)
                        {
                            // Copies each group of four bytes into a new array. T must be byte[]
                            // here, because the as cast yields null for any other T.
                            ChannelsValues.Add(new ByteListChannelValue(BigEndian.Create(channelsAndIndexesPayload[0], channelsAndIndexesPayload[1]), new[] { indexes[i], indexes[i + 1], indexes[i + 2], indexes[i + 3] }) as IChannelValue<T>);
                            channelsAndIndexesPayload = channelsAndIndexesPayload.Skip(3).ToList();
                        }

                        break;
                }
            }
        }

        public byte[] RawData { get; }

        /// <summary>
        /// Stored as passed, 0 by default; the constructor does not use it.
        /// </summary>
        public int Part { get; }

        /// <summary>
        /// A public field, so callers can replace or change the list after construction.
        /// </summary>
        public List<IChannelValue<T>> ChannelsValues;
    }


    public class ByteChannelValue : IChannelValue<byte>
    {
        public ByteChannelValue(ushort channelIndex, byte value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public ushort ChannelIndex { get; }
        public byte Value { get; }
    }

    public class UshortChannelValue : IChannelValue<ushort>
    {
        public UshortChannelValue(ushort channelIndex, ushort value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public ushort ChannelIndex { get; }
        public ushort Value { get; }
    }

    public class UintChannelValue : IChannelValue<uint>
    {
        public UintChannelValue(ushort channelIndex, uint value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public ushort ChannelIndex { get; }
        public uint Value { get; }
    }

    public class ByteListChannelValue : IChannelValue<byte[]>
    {
        public ByteListChannelValue(ushort channelIndex, byte[] value)
        {
            ChannelIndex = channelIndex;
            Value = value;
        }

        public ushort ChannelIndex { get; }
        public byte[] Value { get; }
    }
}
