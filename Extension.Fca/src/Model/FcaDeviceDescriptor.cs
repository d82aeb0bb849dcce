/*
 * Fixed capabilities and object indices of the FCA device family: two thresholds per channel,
 * three input channels, four valve and four fan or output channels, and no calculation, logic,
 * logger or analog output instances. Reading the object ids of the absent analog outputs,
 * calculators or logic throws an exception rather than returning a value. Three methods tell
 * device variants apart by type: the 1212 and 1222 types have 0-10V valve channels and hide
 * channels B and D, while the 1112 and 1122 types have PWM valve channels.
 */
using System;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Fca.Devices;

namespace lanleLor.Fca.Model
{
    public class FcaDeviceDescriptor : IAnalogDeviceDescriptor
    {
        public int NumberOfThresholdsPerChannel => 2;
        public int NumberOfCalculationInstances => 0;
        public int NumberOfLogicInstances => 0;

        public int NumberOfLoggerInstances => 0;
        public byte NumberOfValveDeviceChannels => 4;
        public byte NumberOfFanOrOutputChannels => 4;

        public int NumberOfOutputChannels => 0;

        public int NumberOfInputChannels => 3;

        public byte NumberOfBytesInReadChannelData => 9;

        public byte AnalogOutputObjectId => throw new InvalidOperationException("FCA/S device does not have analog outputs.");
        public byte MainCommunicationObjectId => 8;

        public byte ValveDevicesObjectIndex => 10;

        public byte OutputDevicesObjectIndex => 6;


        public byte FanDevicesObjectIndex => 7;


        /// <summary>
        /// Analog inputs, threshold configuration, threshold data and the main communication object
        /// all share index 8.
        /// </summary>
        public byte AnalogInputsObjectIndex => 8;

        public byte ThresholdsConfigurationObjectIndex => 8;

        public byte ThresholdsDataObjectIndex => 8;

        public byte CalculatorsObjectsIndex =>
            throw new System.NotSupportedException("Calculators are not supported by this device");

        public byte LogicObjectsIndex =>
            throw new System.NotSupportedException("Logic instances are not supported by this device");
        
        public byte BinaryInputsObjectIndex => 9;

        /// <summary>
        /// Returns false for exactly the types Has010VValveChannel accepts; every other type,
        /// including unlisted ones, shows channels B and D.
        /// </summary>
        public bool CheckIfChannelsBAndDShouldBeDisplayed(IFcaDevice device)
        {
            if (device.DeviceType == Fca1212Extension.DeviceType || device.DeviceType == Fca1222Extension.DeviceType)
            {
                return false;
            }
            
            return true;
        }

        public bool Has010VValveChannel(IFcaDevice device)
        {
            return device.DeviceType == Fca1212Extension.DeviceType || device.DeviceType == Fca1222Extension.DeviceType;
        }

        /// <summary>
        /// A type outside both pairs has neither a PWM nor a 0-10V valve channel.
        /// </summary>
        public bool HasPwmValveChannel(IFcaDevice device)
        {
            return device.DeviceType == Fca1112Extension.DeviceType || device.DeviceType == Fca1122Extension.DeviceType;
        }
    }
}
