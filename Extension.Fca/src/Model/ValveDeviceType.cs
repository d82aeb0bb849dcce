/*
 * Valve device types, each with an explicit non-contiguous numeric code.
 */
namespace lanleLor.Fca.Model
{
    public enum ValveDeviceType
    {
        None = 0,
        ValvePulseWidthModulation = 3,
        Valve3PointOpenMaster = 7,
        Valve3PointCloseSave = 15,
        Valve010V = 19
    }
}
