/*
 * Describes the weather station: nine analog channels (the channel information's tables), two
 * thresholds a channel, four value memories (loggers); every part sits on the main object 5.
 */
using System;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Wzs.Model
{
    public sealed class WzsDeviceDescriptor : IAnalogDeviceDescriptor
    {
        public int NumberOfOutputChannels => 0;

        public int NumberOfInputChannels => 9;

        public int NumberOfThresholdsPerChannel => 2;

        public int NumberOfCalculationInstances => 4;

        public int NumberOfLogicInstances => 4;

        public int NumberOfLoggerInstances => 4;

        public byte MainCommunicationObjectId => 0x05;

        public byte NumberOfBytesInReadChannelData => 0x09;

        public byte ThresholdsConfigurationObjectIndex => 5;

        public byte AnalogInputsObjectIndex => 5;

        public byte BinaryInputsObjectIndex => throw new NotSupportedException("Binary inputs are not supported by this device");

        public byte CalculatorsObjectsIndex => 5;

        public byte LogicObjectsIndex => 5;

        public byte ThresholdsDataObjectIndex => 5;
    }
}
