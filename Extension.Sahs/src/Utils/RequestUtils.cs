/*
 * Builds request byte payloads from a header of reserved byte, service id and length, optionally
 * followed by a big-endian channel. It also builds lists of channel and index bytes from the
 * device description, and splits them into frame-sized chunks that each end with a length byte.
 * Further helpers resolve input and output indexes from hex strings and write integers big-endian.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Interfaces;

namespace Extension.Elvotix.Utils
{
    public static class RequestUtils
    {
        /// <summary>
        /// Always 0x00 in this code, and placed first in every payload built here.
        /// </summary>
        private static byte _reservedForReturnCode = 0x00;

        public static byte[] BuildRequestPayload(byte serviceId, byte serviceLength, ushort channelIndex, params byte[] bytes)
        {
            // The channel index goes high byte first. Session's call with length 3, channel 0 and
            // one control byte yields 00, id, 03, 00, 00, control.
            var requestPayload = new[] { _reservedForReturnCode, serviceId, serviceLength, (byte)(channelIndex >> 8), (byte)(channelIndex & 0xFF) };
            return requestPayload.Concat(bytes).ToArray();
        }

        /// <summary>
        /// Same header as BuildRequestPayload, but without the two channel bytes.
        /// </summary>
        public static byte[] BuildFLRequestPayload(byte serviceId, byte serviceLength, params byte[] bytes)
        {
            var requestPayload = new[] { _reservedForReturnCode, serviceId, serviceLength };
            return requestPayload.Concat(bytes).ToArray();
        }

        public static List<byte> GetChannelAndIndexesPayload(IDeviceDescriptionProvider deviceDescriptionProvider, string functionId, byte index, byte valueLength)
        {
            var channelAndIndexes = new List<byte>();

            // Counts two header bytes plus 1 + valueLength per matching channel; as a byte, the
            // count wraps past 255. Example: two channels with valueLength 2 give 2 + 3 + 3 = 8
            // and a seven-byte list.
            var lengthCount = (byte)2;
            //Anhand des FunctionHandles bekommt man die richtigen Channel
            var channels = deviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function != null && x.Function.Id == functionId).Select(x => x.Index).ToList();

            foreach (var channel in channels)
            {
                lengthCount += 1;
                lengthCount += valueLength;

                // Channel indexes are stored as hex strings, and a non-hex string throws
                // FormatException. Reversing BitConverter's bytes gives big-endian order on
                // little-endian hosts.
                var channelIndexToShort = System.Convert.ToUInt16(channel, 16);

                channelAndIndexes.AddRange(System.BitConverter.GetBytes(channelIndexToShort).Reverse());
                channelAndIndexes.Add(index);
            }

            // The total is appended last; with no matching channel, the list is just [2].
            channelAndIndexes.Add(lengthCount);
            return channelAndIndexes;
        }

        public static List<byte> GetChannelAndIndexesPayloadForParameterFL(IDeviceDescriptionProvider deviceDescriptionProvider, string functionId, byte index, byte valueLength)
        {
            var channelAndIndexes = new List<byte>();

            // Differs from GetChannelAndIndexesPayload only in adding valueLength without the
            // extra 1, so two channels with valueLength 2 end in 6.
            var lengthCount = (byte)2;
            //Anhand des FunctionHandles bekommt man die richtigen Channel
            var channels = deviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function != null && x.Function.Id == functionId).Select(x => x.Index).ToList();

            foreach (var channel in channels)
            {
                lengthCount += valueLength;

                var channelIndexToShort = System.Convert.ToUInt16(channel, 16);

                channelAndIndexes.AddRange(System.BitConverter.GetBytes(channelIndexToShort).Reverse());
                channelAndIndexes.Add(index);
            }

            channelAndIndexes.Add(lengthCount);
            return channelAndIndexes;
        }

        public static List<byte[]> SplitChannelAndIndexesPayload(List<byte> channelsAndIndexesPayload, byte valueLength, int maxFrameResponseLength)
        {
            // Take with Count - 1 drops the trailing total; an empty input stays empty and yields
            // no chunks.
            channelsAndIndexesPayload = channelsAndIndexesPayload.Take(channelsAndIndexesPayload.Count - 1).ToList(); // Length Byte entfernen

            var channelAndIndexList = new List<byte[]>();
            var lengthCount = (byte)2; //Subservice und Channeloffset Byte
            var current = new List<byte>();

            // The input is read in triples of high channel byte, low channel byte and index.
            for (var i = 0; i < channelsAndIndexesPayload.Count; i += 3)
            {
                current.AddRange(channelsAndIndexesPayload.Skip(i).Take(3));
                lengthCount += valueLength;

                // A chunk stays open while its bytes plus four, and its length plus one more
                // value, both fit maxFrameResponseLength. Example: valueLength 4, max 10 and four
                // triples give two chunks of two triples each, each closed with length byte 10.
                if (current.Count + 4 <= maxFrameResponseLength && lengthCount + valueLength <= maxFrameResponseLength)
                {
                    continue;
                }

                current.Add(lengthCount);
                channelAndIndexList.Add(current.ToArray());

                current = new List<byte>();
                lengthCount = 2;
            }

            // Closes the last chunk, which the loop leaves open when its limits were not yet
            // reached.
            if (current.Count() > 0)
            {
                current.Add(lengthCount);
                channelAndIndexList.Add(current.ToArray());
            }

            return channelAndIndexList;
        }

        public static List<byte[]> SplitChannelAndIndexesPayloadForParameterFL(List<byte> channelsAndIndexesPayload, byte valueLength, int maxFrameResponseLength)
        {
            // Performs exactly the same splitting as SplitChannelAndIndexesPayload.
            channelsAndIndexesPayload = channelsAndIndexesPayload.Take(channelsAndIndexesPayload.Count - 1).ToList(); // Length Byte entfernen

            var channelAndIndexList = new List<byte[]>();
            var lengthCount = (byte)2; //Subservice und Channeloffset Byte
            var current = new List<byte>();

            for (var i = 0; i < channelsAndIndexesPayload.Count; i += 3)
            {
                current.AddRange(channelsAndIndexesPayload.Skip(i).Take(3));
                lengthCount += valueLength;

                if (current.Count + 4 <= maxFrameResponseLength && lengthCount + valueLength <= maxFrameResponseLength)
                {
                    continue;
                }

                current.Add(lengthCount);
                channelAndIndexList.Add(current.ToArray());

                current = new List<byte>();
                lengthCount = 2;
            }

            if (current.Count() > 0)
            {
                current.Add(lengthCount);
                channelAndIndexList.Add(current.ToArray());
            }

            return channelAndIndexList;
        }

        public static byte GetInputIndexFromChannel(IDeviceDescriptionProvider deviceDescriptionProvider, ushort channelIndex, string handle)
        {
            // First throws InvalidOperationException when no channel has this hex index or no
            // input carries the handle. A channel without a Function throws
            // NullReferenceException.
            var channel = deviceDescriptionProvider.DeviceDescription.Channels.First(x => System.Convert.ToUInt16(x.Index, 16) == channelIndex);
            var input = channel.Function.Inputs.First(x => x.PairingInfo.Handle == handle);

            // A hex index above FF throws OverflowException.
            var index = System.Convert.ToByte(input.Index, 16);

            return index;
        }

        public static byte GetOutputIndexFromChannel(IDeviceDescriptionProvider deviceDescriptionProvider, ushort channelIndex, string handle)
        {
            // Same lookup as GetInputIndexFromChannel, but over the function's outputs.
            var channel = deviceDescriptionProvider.DeviceDescription.Channels.First(x => System.Convert.ToUInt16(x.Index, 16) == channelIndex);
            var output = channel.Function.Outputs.First(x => x.PairingInfo.Handle == handle);

            var index = System.Convert.ToByte(output.Index, 16);

            return index;
        }

        public static byte[] GetBytes(ushort value)
        {
            byte[] buffer = { (byte)(value >> 8), (byte)(value & 0xFF) };
            return buffer;
        }

        public static byte[] GetBytes(int value)
        {
            // Most significant byte first; the shifts are arithmetic, so -1 gives FF FF FF FF.
            byte[] buffer = { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)(value & 0xFF) };
            return buffer;
        }

        public static byte[] GetBytes(uint value)
        {
            byte[] buffer = { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)(value & 0xFF) };
            return buffer;
        }
    }
}
