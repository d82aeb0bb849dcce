/*
 * Describes an output-only device with a given number of output channels. Counts for inputs,
 * thresholds, calculators, logic and loggers are zero. The object-index getters for those features
 * throw NotSupportedException on every read, so callers must check the zero counts before touching
 * them.
 */
using lanleLor.AnalogDevice.Interfaces;
using System;

namespace lanleLor.Aax.Model
{
    public class AaxDeviceDescriptor : IAnalogDeviceDescriptor
    {
        public int NumberOfOutputChannels { get; }
        public bool HasAdditionalPowerySupply { get; }

        public int NumberOfInputChannels => 0;
        public int NumberOfThresholdsPerChannel => 0;
        public int NumberOfCalculationInstances => 0;
        public int NumberOfLogicInstances => 0;
        public int NumberOfLoggerInstances => 0;
        /// <summary>
        /// Main communication and analog output both use object 5.
        /// </summary>
        public byte MainCommunicationObjectId => 5;
        /// <summary>
        /// Matches the 8-byte length that AaxChannelData requires.
        /// </summary>
        public byte NumberOfBytesInReadChannelData => 8;
        public byte ThresholdsConfigurationObjectIndex => throw new NotSupportedException("Thresholds are not supported by this device");
        public byte AnalogInputsObjectIndex => throw new NotSupportedException("Analog inputs are not supported by this device");
        public byte BinaryInputsObjectIndex => throw new NotSupportedException("Binary inputs are not supported by this device");
        public byte CalculatorsObjectsIndex => throw new NotSupportedException("Calculators are not supported by this device");
        public byte ThresholdsDataObjectIndex => throw new NotSupportedException("Thresholds are not supported by this device");
        public byte AnalogOutputObjectId => 5;
        public byte LogicObjectsIndex => throw new NotSupportedException("Logic instances are not supported by this device");

        /// <summary>
        /// Both values are stored as given, with no range check on the channel count.
        /// </summary>
        public AaxDeviceDescriptor(bool hasAdditionalPowerSuply, int numberOfOutputChannels)
        {
            HasAdditionalPowerySupply = hasAdditionalPowerSuply;
            NumberOfOutputChannels = numberOfOutputChannels;
        }
    }
}
