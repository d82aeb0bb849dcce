/*
 * Adds the AA/X scene-data, state-data and scene-configuration naming methods; each returns a
 * group name from AaxPropertiesNames followed by numbers joined with underscores.
 */
namespace lanleLor.Aax.Interfaces
{
    using AnalogDevice;

    /// <summary>
    /// Defines methods to generate properties names for Analog Device module.
    /// </summary>
    public interface IAaxPropertiesNamesGenerator : IAnalogDevicePropertiesNamesGenerator
    {
        string CreateReadSceneDataPropertyName(byte channelNumber, byte sceneNumber);
        string CreateReadStateDataPropertyName(byte channelNumber);
        string CreateReadSceneConfigPropertyName(byte channelNumber);
    }
}
