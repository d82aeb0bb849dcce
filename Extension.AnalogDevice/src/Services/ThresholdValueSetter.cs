/*
 * Writes one lower or upper threshold value of an analog channel to the device. Both public
 * setters go through one private method. It builds four fixed-order header bytes, holding the
 * threshold position and the encoded channel and threshold number, then appends the value
 * converted to bytes for the channel's data type. The payload is sent as a property write on the
 * descriptor's main communication object, scheduled on the shared communication controller for
 * immediate execution.
 */
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;

// ReSharper disable once CheckNamespace

namespace lanleLor.AnalogDevice.Services
{
    public class ThresholdValueSetter<T> : ValueSetterServiceBase<T>, IThresholdValueSetter
        where T : IAnalogDeviceDescriptor, new()
    {
        public ThresholdValueSetter(IConversionService conversionService, ICommunicationControllerService communicationControllerService, T analogDeviceDescriptor, AnalogDeviceInfoPropertiesGenerator<T> analogDeviceInfoPropertiesGenerator)
            : base(conversionService, communicationControllerService.ControllerInstance, analogDeviceDescriptor)
        {
        }

        /// <summary>
        /// The int value is widened to float to match the shared private method.
        /// </summary>
        public void SetLowerThresholdValue(ChannelConfiguration channelConfiguration, byte thresholdIndex, int value)
        {
            SetThresholdValue(channelConfiguration, thresholdIndex, value, ThresholdPosition.Lower);
        }

        public void SetUpperThresholdValue(ChannelConfiguration channelConfiguration, byte thresholdIndex, int value)
        {
            SetThresholdValue(channelConfiguration, thresholdIndex, value, ThresholdPosition.Upper);
        }

        private void SetThresholdValue(ChannelConfiguration channelConfiguration, byte thresholdIndex, float value, ThresholdPosition thresholdPosition)
        {
            var channel = channelConfiguration.ChannelNumber;
            // The enum's numeric value is the only header byte that differs between lower and
            // upper writes.
            var position = (byte) thresholdPosition;
            var encodedInputNumber = Utils.EncodeInputChannelAndThresholdNumber(channel, thresholdIndex);
            var allBytes = new [] {(byte) ReadDataCommandsIds.WrSetValue, position, encodedInputNumber, (byte) 1 };

            // The number of value bytes depends on the channel's ObjectDataType, so the payload
            // length varies with it.
            var convertedValue = ConversionService
                .ConvertyValueToBytes(value, channelConfiguration.ObjectDataType);

            var valuesList = allBytes.ToList();

            valuesList.AddRange(convertedValue);

            var operation = new OperationBasedBuilder()
                .WriteProperty((byte) 202, AnalogDeviceDescriptor.MainCommunicationObjectId,
                    valuesList.ToArray(), Knx.Bus.Common.PropertyDataType.UnsignedChar, 1)
                .BuildOperation("SetThresholdValue");

            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
    }
}
