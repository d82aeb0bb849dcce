/*
 * Decodes the configuration-overview reply for up to four channels. Byte 0 gives the number of
 * channel instances, bytes 1 and 2 each pack the signal types of two channels, and byte 5 marks
 * which channels have scenes in use. Bytes 3 and 4 are not read, and the input needs at least six
 * bytes. The number of scenes per channel is fixed at 16 rather than read from the reply.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Utils;
using System;
using System.Collections.Generic;

namespace lanleLor.Aax.Model
{
    public class AaxReadConfigOverview : IReadConfigOverview
    {
        /// <summary>
        /// Mask 15 keeps the low four bits of byte 0, so at most 15 channel instances can be
        /// reported.
        /// </summary>
        public const int NumberOfChannelInstancesMask = 15;

        public const int NumberOfScenesPerChannelMask = 240;

        /// <summary>
        /// Mask 7 keeps the low three bits for channels 1 and 3. Mask 112 keeps bits 4 to 6 for
        /// channels 2 and 4, which are shifted down by 4 after masking.
        /// </summary>
        public const int OddChannelTypeMask = 7;

        public const int EvenChannelTypeMask = 112;

        public int NumberOfChannelInstances { get; }

        public IEnumerable<ChannelInstance> ChannelsInstances { get; }

        public SignalType Channel1Type { get; }

        public SignalType Channel2Type { get; }

        public SignalType Channel3Type { get; }

        public SignalType Channel4Type { get; }

        public bool ScenesInstance1InUse { get; }

        public bool ScenesInstance2InUse { get; }

        public bool ScenesInstance3InUse { get; }

        public bool ScenesInstance4InUse { get; }

        public byte NumberOfScenesPerChannel { get; }

        public AaxReadConfigOverview(byte[] input)
        {
            NumberOfChannelInstances = (byte)(input[0] & NumberOfChannelInstancesMask);
            NumberOfScenesPerChannel = 16;
            Channel1Type = (SignalType)(input[1] & OddChannelTypeMask);
            // Example: byte 0x21 gives Channel1Type 1 and Channel2Type 2.
            Channel2Type = (SignalType)((input[1] & EvenChannelTypeMask) >> 4);
            Channel3Type = (SignalType)(input[2] & OddChannelTypeMask);
            Channel4Type = (SignalType)((input[2] & EvenChannelTypeMask) >> 4);
            // Only the odd bits 1, 3, 5 and 7 are read, one per channel in order, and the even
            // bits are ignored.
            ScenesInstance1InUse = BitUtils.GetBitAsBool(input[5], 1);
            ScenesInstance2InUse = BitUtils.GetBitAsBool(input[5], 3);
            ScenesInstance3InUse = BitUtils.GetBitAsBool(input[5], 5);
            ScenesInstance4InUse = BitUtils.GetBitAsBool(input[5], 7);
        }

        /// <summary>
        /// Translates a zero-based channel index into the matching scene flag. Index 0 gives
        /// ScenesInstance1InUse, and any index above 3 throws ArgumentException.
        /// </summary>
        public bool CheckIsScenesIstanceIsInUse(byte channelIndex)
        {
            switch (channelIndex)
            {
                case 0:
                    return ScenesInstance1InUse;
                case 1:
                    return ScenesInstance2InUse;
                case 2:
                    return ScenesInstance3InUse;
                case 3:
                    return ScenesInstance4InUse;
                default:
                    throw new ArgumentException("Invalid channel index - " + channelIndex.ToString());
            }
        }

        public override string ToString()
        {
            return "Number of channel instances: " + NumberOfChannelInstances.ToString() +
                   Environment.NewLine + "Number of scenes per channel: " + NumberOfScenesPerChannel.ToString() +
                   Environment.NewLine + "Channel 1 type: " + Channel1Type.ToString() +
                   Environment.NewLine + "Channel 2 type: " + Channel2Type.ToString() +
                   Environment.NewLine + "Channel 3 type: " + Channel3Type.ToString() +
                   Environment.NewLine + "Channel 4 type: " + Channel4Type.ToString() +
                   Environment.NewLine + "Scene 1 instance in use: " + ScenesInstance1InUse.ToString() +
                   Environment.NewLine + "Scene 2 instance in use: " + ScenesInstance2InUse.ToString() +
                   Environment.NewLine + "Scene 3 instance in use: " + ScenesInstance3InUse.ToString() +
                   Environment.NewLine + "Scene 4 instance in use: " + ScenesInstance4InUse.ToString() +
                   Environment.NewLine;
        }
    }
}
