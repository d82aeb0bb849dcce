/*
 * Two settable flags: whether a device has energy or shutter functions.
 */
namespace Extension.Elvotix.Devices
{
    public class DeviceCapabilities
    {
        public bool HasEnergyFunction { get; set; }
        public bool HasShutterFunction { get; set; }
    }
}
