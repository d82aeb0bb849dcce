/*
 * Value types a binary input can send, each with an explicit numeric code. The codes have gaps:
 * 1–3 and 5 have no member, so casting those numbers yields unnamed values.
 */
namespace lanleLor.Fca.Model.Configuration
{
    public enum BinaryInputValueType
    {
        NoSending = 0,
        OneBitValue = 4,
        TwoBitValue = 6,
        OneSignedByteValue = 7,
        OneByteValue = 8,
        EightBitScene = 9,
        ShortValue = 10,
        UnsignedShortValue = 11,
        TwoByteFloat = 12,
        FourByteFloat = 13,
        TimeDayOfWeek = 14,
        IntValue = 15,
        UnsignedIntValue = 16
    }
}
