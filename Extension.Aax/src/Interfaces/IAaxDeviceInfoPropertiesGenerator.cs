/*
 * Extends the analog device properties generator with the AA/X scene and set-data property
 * factories and the channel-and-scene byte packing; AaxModule registers
 * AaxDeviceInfoPropertiesGenerator as its implementation.
 */
namespace lanleLor.Aax.Interfaces
{
    using AnalogDevice.Interfaces;
    using Aax.Model;
    using Base;

    /// <summary>
    /// Defines methods to generate analog device properties.
    /// </summary>
    public interface IAaxDeviceInfoPropertiesGenerator : IAnalogDeviceInfoPropertiesGenerator
    {
        DeviceInfoProperty CreatePidSetDataProperty(byte objectIdx);
        DeviceInfoProperty CreatePidReadSceneDataProperty(byte channelNumber, byte assignmentIndex, SceneAction sceneAction);
        DeviceInfoProperty CreateRecallSceneDataProperty(byte channelNumber, byte assignmentIndex);
        byte EncodeChannelAndSceneNumbers(byte channelNumber, byte sceneNumber);
    }
}
