/*
 * Parameters of the gateway's application. Polling is the application version byte the simulated
 * gateway reports in its application object (major and minor in the nibbles: 0x10 = 1.0, the
 * extension's minimum version).
 */
namespace Extension.Lorvivia.Model
{
    public enum DeviceParameter : byte
    {
        Polling = 0x10
    }
}
