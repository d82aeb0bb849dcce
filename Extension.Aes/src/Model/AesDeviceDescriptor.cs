/*
 * Fixed layout constants for the device: four inputs with two thresholds each, four calculation
 * instances, and no outputs, logic or logger instances. Every supported object index is 5. The
 * logic and binary-input indexes throw NotSupportedException when accessed, so generic code must
 * check the instance counts before reading them.
 */
using lanleLor.AnalogDevice.Interfaces;
using System;

namespace lanleLor.Aes.Model
{
    public sealed class AesDeviceDescriptor : IAnalogDeviceDescriptor
    {
        public int NumberOfOutputChannels { get { return 0; } }
        public int NumberOfInputChannels { get { return 4; } }
        public int NumberOfThresholdsPerChannel { get { return 2; } } 
        public int NumberOfCalculationInstances { get { return 4; } }
        public int NumberOfLogicInstances { get { return 0; } }
        public int NumberOfLoggerInstances { get { return 0; } }

        public byte MainCommunicationObjectId { get { return 5; } }
        public byte NumberOfBytesInReadChannelData { get { return 9; } }

        public byte ThresholdsConfigurationObjectIndex { get { return 5; } }
        public byte AnalogInputsObjectIndex { get { return 5; } }
        public byte CalculatorsObjectsIndex { get { return 5; } }
        public byte LogicObjectsIndex { get { throw new NotSupportedException("Thresholds are not supported by this device"); } }
        public byte ThresholdsDataObjectIndex { get { return 5; } }
        public byte BinaryInputsObjectIndex { get { throw new NotSupportedException("Binary inputs are not supported by this device"); } }
    }
}
