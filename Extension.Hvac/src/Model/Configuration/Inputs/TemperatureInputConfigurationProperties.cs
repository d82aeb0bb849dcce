using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Inputs
{
    public class TemperatureInputConfigurationProperties : IInputConfigurationProperties
    {
        public TemperatureSensorType TemperatureSensorType { get; }

        /// <summary>
        /// Initializes the instance from the raw data of the device's input configuration.
        /// </summary>
        /// <param name="rawData">raw input configuration data</param>
        /// <param name="offset">starting index of the input configuration data belonging to this input configuration</param>
        public TemperatureInputConfigurationProperties(byte[] rawData, int offset)
        {
            TemperatureSensorType = (TemperatureSensorType) (rawData[offset] % 7);
        }

        public override string ToString()
        {
            return $"Sensor type: {TemperatureSensorType}";
        }
    }
}
