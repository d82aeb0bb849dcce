/*
 * Function identifiers passed to IHvacDevice.CreateOperation. The values are explicit and not in
 * numeric order; Cym at 0x09 lies between Ctrl and Relay.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum FunctionId
    {
        Valve = 0x05,

        Input = 0x06,

        Fan = 0x07,

        Ctrl = 0x08,

        Relay = 0x0B,

        Cym = 0x09,

        Pump = 0x0C,

        Gen = 0x0E
    }
}
