/*
 * Decodes a scene-configuration reply. The channel number comes from bits of byte 0, byte 1 is
 * skipped, and every byte from index 2 on is taken as an assigned scene number.
 */
using lanleLor.Utils;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Aax.Model
{
    public class AaxReadSceneConfig
    {
        public byte ChannelNumber { get; }

        public bool CanOverwriteScenes { get; }

        public IEnumerable<byte> AssignedSceneNumbers { get; }

        public AaxReadSceneConfig(byte[] rawData)
        {
            ChannelNumber = BitUtils.GetRangeAsByte(rawData[0], 0, 4);
            // Always true, and nothing in the reply is read for it.
            CanOverwriteScenes = true;
            AssignedSceneNumbers = rawData.Skip(2).ToArray();
        }
    }
}
