/*
 * Holds the four setpoints of one heating or cooling mode, decoded from raw bytes into scaled
 * numbers and display strings. Initialize must be called with data before the values or strings
 * are meaningful.
 */
namespace Extension.Hvac.Model
{
    using System;

    public class SetpointConfiguration
    {
        /// <summary>
        /// The raw values are scaled by 0.01; for example, raw 2000 becomes 20.
        /// </summary>
        private const double ScallingFactor = 0.01;
        private const string Unit = "°C";

        public SetpointConfiguration(HeatingOrCoolingMode heatingOrCoolingMode)
        {
            this.HeatingOrCoolingSetpointConfiguration = heatingOrCoolingMode;
        }

        public HeatingOrCoolingMode HeatingOrCoolingSetpointConfiguration { get; }

        public double SetPointComfort { get; private set; }

        public double SetPointStandby { get; private set; }

        public double SetPointEco { get; private set; }

        public double SetPointProtection { get; private set; }

        public string SetPointComfortRendered { get; private set; }

        public string SetPointStandbyRendered { get; private set; }

        public string SetPointEcoRendered { get; private set; }

        public string SetPointProtectionRendered { get; private set; }

        public void Initialize(byte[] rawData)
        {
            // Needs nine bytes: byte 0 is skipped and four 16-bit values follow at indexes 1, 3, 5
            // and 7. Null or shorter data leaves the numbers at 0 and the strings null.
            if (rawData == null || rawData.Length < 9)
            {
                return;
            }

            // The values are signed 16-bit in the machine's byte order, so raw values above 0x7FFF
            // decode as negative setpoints.
            this.SetPointComfort = BitConverter.ToInt16(rawData, 1) * ScallingFactor;
            this.SetPointStandby = BitConverter.ToInt16(rawData, 3) * ScallingFactor;
            this.SetPointEco = BitConverter.ToInt16(rawData, 5) * ScallingFactor;
            this.SetPointProtection = BitConverter.ToInt16(rawData, 7) * ScallingFactor;

            // The strings use default double formatting with no fixed number of decimals, followed
            // by the unit.
            this.SetPointComfortRendered = $"{this.SetPointComfort} {Unit}";
            this.SetPointStandbyRendered = $"{this.SetPointStandby} {Unit}";
            this.SetPointEcoRendered = $"{this.SetPointEco} {Unit}";
            this.SetPointProtectionRendered = $"{this.SetPointProtection} {Unit}";
        }
    }
}
