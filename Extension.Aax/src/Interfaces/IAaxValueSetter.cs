/*
 * Adds, on top of the analog device value setter, AA/X force and reset commands for input and
 * physical output values, plus scene recall and scene-data writes on a channel.
 */
namespace lanleLor.Aax.Interfaces
{
    using AnalogDevice;

    /// <summary>
    /// Defines a set of method to forced setting a value in an AA/X device.
    /// </summary>
    public interface IAaxValueSetter : IAnalogDeviceValueSetter
    {
        void SetInputValue(object value, byte channelIndex);

        void ResetInputValue(byte channelIndex);

        void SetPhysicalValue(object value, byte channelIndex);

        void ResetPhysicalValue(byte channelIndex);

        void RecallScene(byte channelIndex, byte assignmentIndex);

        void SetSceneValue(byte channelIndex, byte assignmentIndex);
    }
}
