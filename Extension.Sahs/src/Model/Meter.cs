/*
 * Chooses the meter for ReadPowerFromMeter; IntermediateMeter1 is 0, the default.
 */
namespace Extension.Elvotix.Model
{
    public enum Meter
    {
        IntermediateMeter1,
        TotalMeter
    }
}
