/*
 * Parses an 8-byte general block into a device function and a tool access value, then moves offset
 * past all 8 bytes.
 */
namespace Extension.Hvac.Model.Enums
{
    using Extension.Hvac.Interfaces;

    public class GeneralConfiguration : IHvacConfigurationPart
    {
        public DeviceFunction DeviceFunction { get; private set; }

        public ToolAccess ToolAccess { get; private set; }

        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, this.Size);

            // Both values come from array indexes 0 and 5; offset only affects the logging and the
            // advance below.
            this.DeviceFunction = (DeviceFunction)rawData[0];
            this.ToolAccess = (ToolAccess)rawData[5];
            offset += this.Size;
        }

        public int Size { get; } = 8;
    }
}
