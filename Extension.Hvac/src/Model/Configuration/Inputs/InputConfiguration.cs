/*
 * Decodes one fixed 44-byte input block. Byte 0 selects the input type, and the type decides which
 * properties class reads the data from byte 4 onward. The offset always advances by the full 44
 * bytes, whatever the type.
 */
using lanleLor.Base.Interfaces.Communication;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration.Inputs
{
    public class InputConfiguration : IHvacConfigurationPart
    {
        #region IHvacConfigurationPart

        public int Size { get; } = 44;

        #endregion

        public byte InputIndex { get; }

        public InputType InputType { get; private set; }
        public IInputConfigurationProperties InputConfigurationProperties { get; private set; }


        public InputConfiguration(byte inputIndex)
        {
            InputIndex = inputIndex;
        }

        /// <summary>
        /// Initializes the instance from the raw data of the input configuration.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="rawData">raw input configuration data</param>
        /// <param name="offset">starting index of the input configuration data belonging to this input configuration</param>
        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            InputType = (InputType)rawData[offset]; 
            // Types not listed leave InputConfigurationProperties unchanged, which is null on the
            // first call. Window contact, dew point and level sensor all share the binary
            // properties class.
            switch (InputType)
            {
                case InputType.SwitchSensor:
                    // The properties data starts at offset+4, so bytes 1-3 of the block are not
                    // read.
                    InputConfigurationProperties = new SwitchSensorInputConfigurationProperties(rawData, offset + 4);
                    break;
                case InputType.Temperature:
                    InputConfigurationProperties = new TemperatureInputConfigurationProperties(rawData, offset + 4);
                    break;
                case InputType.WindowContact:
                case InputType.DewPoint:
                case InputType.LevelSensor:
                    InputConfigurationProperties = new BinaryInputSensorConfigurationProperties(rawData, offset + 4);
                    break;
            }

            // Advancing by the full Size keeps the next input aligned, even when the properties
            // class reads only one or two bytes.
            offset += Size;
        }
    }
}
