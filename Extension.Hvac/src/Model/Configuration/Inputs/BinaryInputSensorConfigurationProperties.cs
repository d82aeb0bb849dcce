using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Inputs
{
    public class BinaryInputSensorConfigurationProperties : IInputConfigurationProperties
    {
        public ActiveWhen ActiveWhen { get; }

        /// <summary>
        /// Initializes the instance from the raw data of the device's input configuration.
        /// </summary>
        /// <param name="rawData">raw input configuration data</param>
        /// <param name="offset">starting index of the input configuration data belonging to this input configuration</param>
        public BinaryInputSensorConfigurationProperties(byte[] rawData, int offset)
        {
            ActiveWhen = (ActiveWhen)rawData[offset];
        }

        public override string ToString()
        {
            return $"ActiveWhen {ActiveWhen}";
        }
    }
}
