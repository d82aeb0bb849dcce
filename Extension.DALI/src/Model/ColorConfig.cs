/*
 * Colour control of a ballast or group as the gateway reports it: the colour type, and the last colour
 * values read (R, G, B, W), empty until the colour status is read.
 */
namespace Extension.DALI.Model
{
    public class ColorConfig
    {
        public ColorConfig(ColorType colorType)
        {
            ColorType = colorType;
        }

        public ColorType ColorType { get; }

        public byte[] Colors { get; set; } = new byte[0];
    }
}
