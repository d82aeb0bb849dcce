/*
 * Decodes a scene-read reply of at least four bytes. Byte 1 packs the channel and assignment
 * numbers, byte 2 holds the scene, and byte 3 the value for that scene.
 */
using System;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Data received in response to reading of an assigned scene.
    /// Response code used from this object is just carrier of info about CVs validity - response to 'reading of assigned scene' command does not have any response code.
    /// </summary>
    public class RdSceneData : DeviceData
    {
        /// <summary>
        /// Mask 15 keeps the low four bits for the channel, and mask 240 keeps the high four bits,
        /// which are shifted down to give AssignmentNumber.
        /// </summary>
        public const int ChannelNumberMask = 15;

        public const int SceneNumberMask = 240;

        public byte ChannelNumber { get; }

        public byte AssignmentNumber { get; }

        public byte AssignedScene { get; }

        public byte AssignedValueForScene { get; }

        public RdSceneData(byte[] input)
            : base(input)
        {
            ChannelNumber = (byte)(input[1] & ChannelNumberMask);
            // Example: byte 0x32 yields channel 2 and assignment 3.
            AssignmentNumber = (byte)((input[1] & SceneNumberMask) >> 4);
            AssignedScene = input[2];
            AssignedValueForScene = input[3];
        }

        public override string ToString()
        {
            return "Channel number: " + ChannelNumber.ToString() +
                   Environment.NewLine + "Assignment number: " + AssignmentNumber.ToString() +
                   Environment.NewLine + "Assigned scene: " + AssignedScene.ToString() +
                   Environment.NewLine + "Assigned value for scene: " + AssignedValueForScene.ToString() +
                   Environment.NewLine;
        }
    }
}
