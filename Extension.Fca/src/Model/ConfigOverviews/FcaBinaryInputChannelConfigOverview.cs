/*
 * Unpacks one configuration byte of a binary input channel into an in-use flag from bit 0 and an
 * application type from a bit range starting at bit 1, kept with the caller's channel number.
 */
using lanleLor.Base;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.ConfigOverviews
{
    public class FcaBinaryInputChannelConfigOverview
    {
        public byte ChannelNumber { get; private set; }
        public bool ChannelInUseAsBinaryInput { get; private set; }
        public FcaBinaryInputApplicationType ApplicationType { get; private set; }

        public FcaBinaryInputChannelConfigOverview(byte channelNumber, byte rawData)
        {
            ChannelNumber = channelNumber;
            ChannelInUseAsBinaryInput = BitUtils.GetBitAsBool(rawData, 0);
            // The byte is cast to the enum without a range check, so unknown codes become
            // undefined enum values.
            ApplicationType = (FcaBinaryInputApplicationType)BitUtils.GetRangeAsByte(rawData, 1, 4);
        }
    }
}
