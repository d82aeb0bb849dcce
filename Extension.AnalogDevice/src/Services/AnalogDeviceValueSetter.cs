/*
 * Writes or resets a scaled value on an analog object whose index the caller supplies. Both public
 * methods go through one private method that builds the same frame as the analog input control in
 * AnalogDeviceBase. The frame holds WrSetValue, SetScaledObjectValueCommandId, the channel packed
 * with threshold 0, the access type, and the value as a 32-bit float. It is written to property
 * 0xCA and runs immediately.
 */
namespace lanleLor.AnalogDevice.Services
{
    using System.Collections.Generic;

    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.Interfaces.Communication;
    using lanleLor.Communication.PropertiesGenerator;

    public class AnalogDeviceValueSetter<T> : ValueSetterServiceBase<T>, IAnalogDeviceValueSetter where T : IAnalogDeviceDescriptor, new()
    {
        public AnalogDeviceValueSetter(IConversionService conversionService, ICommunicationController communicationController, T analogDeviceDescriptor) 
            : base(conversionService, communicationController, analogDeviceDescriptor)
        {
        }

        public void SetValue(byte channelIndex, object value, byte objectIdx)
        {
            SetValue(channelIndex, value, AccessType.ExclusiveAccess, objectIdx, AnalogObjectDataType.BIT32_FLOAT);
        }

        /// <summary>
        /// A reset sends 0 with ResetExistingExclusiveAccess, keeping the frame length of a set.
        /// </summary>
        public void ResetValue(byte channelIndex, byte objectIdx)
        {
            SetValue(channelIndex, 0, AccessType.ResetExistingExclusiveAccess, objectIdx, AnalogObjectDataType.BIT32_FLOAT);
        }

        private void SetValue(byte channelIndex, object value, AccessType accessType, byte objectIdx, AnalogObjectDataType analogObjectDataType)
        {
            byte encodedChannelIndex = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);
            List<byte> targetData = new List<byte> { ReadDataCommandsIds.WrSetValue, SetScaledObjectValueCommandId, encodedChannelIndex, (byte)accessType };
            byte[] valueBytes = ConversionService.ConvertyValueToBytes(value, analogObjectDataType);
            targetData.AddRange(valueBytes);
            // A new builder is created on each call, and every operation carries the fixed name
            // SetValue without the channel or object index.
            IOperation operation = new OperationBasedBuilder()
                .WriteProperty(0xCA, objectIdx, targetData.ToArray())
                .BuildOperation("SetValue");
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
    }
}
