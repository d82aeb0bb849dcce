/*
 * Sends single-channel commands to the binary inputs of an FCA device. Each method builds one
 * write of property 202 on the object at BinaryInputsObjectIndex and schedules it for immediate
 * execution through the communication controller. The two payloads share the first three bytes,
 * with the channel index third, and differ from the fourth byte on: 2 followed by the value, or 0
 * alone.
 */
using System.Collections.Generic;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Services;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;

namespace lanleLor.Fca.Model
{
    public class FcaBinaryInputValueSetter : ValueSetterServiceBase<FcaDeviceDescriptor>, IFcaBinaryInputValueSetter
    {
        public FcaBinaryInputValueSetter(IConversionService conversionService, ICommunicationController communicationController, FcaDeviceDescriptor analogDeviceDescriptor) 
            : base(conversionService, communicationController, analogDeviceDescriptor)
        {
        }

        public void WriteValue(byte channelIndex, byte value)
        {
            // For channel 1 and value 5 the payload is 50, 10, 1, 2, 5.
            var data = new List<byte> { 50, 10, channelIndex, 2, value };

            // The operation name carries the channel index, for example Ch1WriteValue.
            var operation = new OperationBasedBuilder()
                .WriteProperty(202, AnalogDeviceDescriptor.BinaryInputsObjectIndex, data.ToArray(), Knx.Bus.Common.PropertyDataType.UnsignedChar)
                .BuildOperation($"Ch{channelIndex}WriteValue");

            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void ResetValue(byte channelIndex)
        {
            // For channel 3 the payload is 50, 10, 3, 0, with no value byte.
            var data = new List<byte> { 50, 10, channelIndex, 0 };

            var operation = new OperationBasedBuilder()
                .WriteProperty(202, AnalogDeviceDescriptor.BinaryInputsObjectIndex, data.ToArray(), Knx.Bus.Common.PropertyDataType.UnsignedChar)
                .BuildOperation($"Ch{channelIndex}ResetValue");

            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
    }
}
