/*
 * Travel range limitation: disabled, or one of two ways, as named.
 */
namespace lanleLor.Lanvaza.Model
{
    public enum LimitTravelRangeMode
    {
        Disabled = 0x00,
        ViaBlindsShutterUpDownLimited = 0x01,
        ViaObjectEnableLimitation = 0x02
    }
}
