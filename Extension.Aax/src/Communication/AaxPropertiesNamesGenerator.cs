/*
 * Builds the property names for AA/X scene and state requests by joining a group name from
 * AaxPropertiesNames with channel and scene numbers, using underscores. Other names come from the
 * inherited analog device generator.
 */
namespace lanleLor.Aax.Communication
{
    using AnalogDevice;
    using AnalogDevice.Interfaces;
    using lanleLor.Aax.Interfaces;
    using Logger;

    /// <summary>
    /// Generates names for Analog Device 4ch properties.
    /// </summary>
    public class AaxPropertiesNamesGenerator<T> :  AnalogDevicePropertiesNamesGenerator<T>, IAaxPropertiesNamesGenerator where T : IAnalogDeviceDescriptor, new()
    {

        /// <summary>
        /// Channel 1 with scene 2 gives "SetReadIdAndReadSceneData_1_2".
        /// </summary>
        public string CreateReadSceneDataPropertyName(byte channelNumber, byte sceneNumber)
        {
            return $"{AaxPropertiesNames.SetReadIdAndReadSceneData}_{channelNumber}_{sceneNumber}";
        }

        public string CreateReadStateDataPropertyName(byte channelNumber)
        {
            return $"{AaxPropertiesNames.SetReadIdAndReadStateData}_{channelNumber}";
        }

        public string CreateReadSceneConfigPropertyName(byte channelNumber)
        {
            return $"{AaxPropertiesNames.SetReadIdAndReadSceneConfiguration}_{channelNumber}";
        }
    }
}
