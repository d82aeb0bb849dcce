/*
 * Gives the identifier byte for each device-level property group; the values run from 0xD0 to 0xF2
 * with gaps, not one after another.
 */
namespace Extension.Elvotix.Communication
{
   public enum DevicePropertyIdentifier
    {
        DeviceInfo = 0xD0,
        Parameter = 0xD1,
        InputDataPoints = 0xDA,
        KeyValuePairs = 0xDB,
        RFInfo = 0xDC,
        OutputDataPoints = 0xDF,
        InOutputDataPoints = 0xE0,
        States = 0xE3,
        FirmwareUpdate = 0xF0,
        DebugInterface = 0xF2
    }
}
