/*
 * Sends force, reset and scene commands to an AA/X device as one-off write operations that the
 * communication controller executes immediately. Value commands go through the private SetValue,
 * which frames them as [50, command id, channel, access type, payload] on property 202 of the main
 * communication object. Scene recall instead writes an RdSceneData request to property 201. The
 * model supplies channel configurations, physical-value scaling and the device descriptor, and the
 * conversion service turns input values into bytes. The base interface's generic SetValue and
 * ResetValue throw NotSupportedException.
 */
namespace lanleLor.Aax.Communication
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using AnalogDevice.Communication.Parsers;
    using AnalogDevice.Interfaces;
    using Base.Interfaces;
    using Base.Interfaces.Communication;
    using global::lanleLor.Communication.PropertiesGenerator;
    using Interfaces;
    using global::Knx.Bus.Common;
    using Logger;
    using Base;
    using Aax.Model;
    using global::lanleLor.AnalogDevice;

    public class AaxValueSetter<TDescr> : IAaxValueSetter where TDescr : AaxDeviceDescriptorBase, new()
    {
        /// <summary>
        /// This is the first byte of every frame that the private SetValue writes.
        /// </summary>
        private const byte SetInternalValueCommand = 50;
        private readonly IConversionService _conversionService;
        private readonly ICommunicationController _communicationController;
        private readonly IAaxModel _model;

        public AaxValueSetter(IAaxConversionService conversionService, ICommunicationControllerService communicationControllerService, AaxModel<TDescr> model)
        {
            _conversionService = conversionService;
            _communicationController = communicationControllerService.ControllerInstance;
            _model = model;
        }

        public void SetValue(byte channelIndex, object value, byte objectIndex)
        {
            throw new NotSupportedException("This method is not supported with AA/X devices.");
        }

        public void ResetValue(byte channelIndex, byte objectIdx)
        {
            throw new NotSupportedException("This method is not supported with AA/X devices.");
        }

        public void SetInputValue(object value, byte channelIndex)
        {
            // ElementAt indexes the channel configurations by position, so a channelIndex past the
            // last configuration throws ArgumentOutOfRangeException. The channel's ObjectDataType
            // decides how value is converted to bytes.
            var valueBytes = _conversionService.ConvertyValueToBytes(value, _model.ChannelsConfigurations.ElementAt(channelIndex).ObjectDataType);
            SetValue(CommandId.SetIIS, channelIndex, AccessType.Force, valueBytes);
        }

        public void ResetInputValue(byte channelIndex)
        {
            SetValue(CommandId.SetIIS, channelIndex, AccessType.Off, new byte[4]);
        }

        public void SetPhysicalValue(object value, byte channelIndex)
        {
            var list = new List<byte>();
            // The object overload of ScalePhysicalValue returns a ushort, so BitConverter yields
            // two bytes in machine byte order, and two zero bytes pad the payload to four. On a
            // little-endian machine a scaled value of 1000 becomes E8 03 00 00.
            list.AddRange(BitConverter.GetBytes(_model.ScalePhysicalValue(value, channelIndex)));
            list.AddRange(new byte [2]);
            SetValue(CommandId.SetAOS, channelIndex, AccessType.Force, list.ToArray());
        }

        public void ResetPhysicalValue(byte channelIndex)
        {
            // The four zero bytes give the reset the same payload length as the force in
            // SetPhysicalValue.
            SetValue(CommandId.SetAOS, channelIndex, AccessType.Off, new byte[4]);
        }

        public void RecallScene(byte channelIndex, byte assignmentIndex)
        {
            // The third byte is 0x01, where the filter's scene read sends 0; only a write is
            // built, and no reply is read.
            var bytesToRead = new byte[] { AaxCommandsIds.RdSceneData, Utils.EncodeInputChannelAndThresholdNumber(channelIndex, assignmentIndex), 0x01 };
            var operation = new OperationBasedBuilder()
                                .WriteProperty(201, _model.DeviceDescriptor.MainCommunicationObjectId, bytesToRead, PropertyDataType.PDT_UNSIGNED_CHAR)
                                .BuildOperation($"Ch{channelIndex}RecallScene{assignmentIndex}");
            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }

        public void SetSceneValue(byte channelIndex, byte assignmentIndex)
        {
            var inputChannelAndThreshold = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, assignmentIndex);
            // The packed channel-and-assignment byte goes in the channel slot of the frame, and
            // the null payload leaves the frame at four bytes.
            SetValue(CommandId.WrSceneData, inputChannelAndThreshold, AccessType.Read, null);
        }

        /// <summary>
        /// Frames and sends one value command; a null value sends only the four header bytes. Each
        /// call builds a new OperationBasedBuilder and schedules the result for immediate execution
        /// under the name SetValue.
        /// </summary>
        private void SetValue(CommandId commandId, byte channelIndex, AccessType accessType, IEnumerable<byte> value)
        {
            List<byte> bytesToWrite = new List<byte>
            {
                SetInternalValueCommand,
                (byte) commandId,
                channelIndex,
                (byte) accessType
            };

            if (value != null)
            {
                bytesToWrite.AddRange(value);
            }
            var operation = new OperationBasedBuilder()
                                .WriteProperty(202, _model.DeviceDescriptor.MainCommunicationObjectId, bytesToWrite.ToArray(), PropertyDataType.PDT_UNSIGNED_CHAR)
                                .BuildOperation("SetValue");

            _communicationController.ScheduleOperationForImmediateExecution(operation);
        }
    }
}
