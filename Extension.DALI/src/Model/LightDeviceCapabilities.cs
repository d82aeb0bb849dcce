/*
 * Settable flags describing what a light device can show or toggle; each one is false until set.
 */
namespace Extension.DALI.Model
{
    public class LightDeviceCapabilities
    {
        public bool DisplayStatusOfAdditionalFunction { get; set; }
        public bool DisplayStatusOfStaircaseFunction { get; set; }
        public bool CanToggleStaircaseFunction { get; set; }
        public bool CanToggleAdditionalFunction { get; set; }
        public bool HasSlaveTypeInformation { get; set; }
    }
}
