/*
 * Two trigger modes, plus Unavailable at 0xFF.
 */
namespace lanleLor.Lanvaza
{
    public enum TriggerMode
    {
        ReferenceMovement = 0x00,
        TravelDetection = 0x01,
        Unavailable = 0xFF
    }
}
