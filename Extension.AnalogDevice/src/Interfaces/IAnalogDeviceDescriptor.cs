/*
 * Exposes per-model counts of channels, thresholds, calculation, logic and logger instances, the
 * byte indexes of communication objects, and the byte length of a channel-data read.
 */
namespace lanleLor.AnalogDevice.Interfaces
{
    public interface IAnalogDeviceDescriptor
    {
        int NumberOfOutputChannels { get; }
        int NumberOfInputChannels { get; }
        int NumberOfThresholdsPerChannel { get; }
        int NumberOfCalculationInstances { get; }
        int NumberOfLogicInstances { get; }
        int NumberOfLoggerInstances { get; }

        byte MainCommunicationObjectId { get; }
        byte NumberOfBytesInReadChannelData { get; }
        byte ThresholdsConfigurationObjectIndex { get; }
        byte AnalogInputsObjectIndex { get; }
        byte BinaryInputsObjectIndex { get; }
        byte CalculatorsObjectsIndex { get; }
        byte LogicObjectsIndex { get; }
        byte ThresholdsDataObjectIndex { get; }
    }
}
