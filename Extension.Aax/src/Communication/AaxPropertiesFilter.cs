/*
 * Schedules the read operations for an AA/X device on the communication controller. Each operation
 * writes a request to property 0xC9 of object 5, made of a command byte from AaxCommandsIds and a
 * channel or packed channel-and-assignment byte. It then reads the reply and hands the raw bytes
 * to the matching On... callback of the model. ActivateReadChannelRelatedProperties is the entry
 * point: it clears the controller, schedules device data once, then schedules state, channel and
 * configured scene reads for each channel.
 */
namespace lanleLor.Aax.Communication
{
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using AnalogDevice.Communication.Parsers;
    using Aax.Model;
    using Base;
    using Base.Interfaces;
    using Base.Interfaces.Communication;
    using global::lanleLor.Communication.PropertiesGenerator;
    using Interfaces;
    using global::Knx.Bus.Common;
    using Logger;
    using Utils;
    using AnalogDevice;
    using AnalogDevice.Communication.AccessModes;
    using AnalogDevice.Interfaces;

    /// <summary>
    /// Defines methods to manipulate analog device properties.
    /// </summary>
    public class AaxPropertiesFilter<TDescr> : IAaxPropertiesFilter where TDescr : AaxDeviceDescriptorBase, new()
    {
        /// <summary>
        /// 0xC9 is 201, the same property id that the properties generator and value setter use for
        /// scene and state requests.
        /// </summary>
        private const byte PropertyNumber = 0xC9;
        private const byte ObjectNumber = 0x05;

        private readonly IAaxModel _model;
        private readonly ICommunicationController _communicationController;

        /// <summary>
        /// The controller instance is read once here, so a later change to the service's
        /// ControllerInstance does not reach this filter.
        /// </summary>
        public AaxPropertiesFilter(AaxModel<TDescr> model, ICommunicationControllerService communicationControllerService)
        {
            _model = model;
            _communicationController = communicationControllerService.ControllerInstance;
        }

        /// <summary>
        /// Requests device data with [RdDevData, 0] and passes the two elements read back to the
        /// model's OnDeviceData.
        /// </summary>
        private void ScheduleDeviceDataOperation(IBuilder builder)
        {

            var operation = builder
                .WriteProperty(PropertyNumber, ObjectNumber, new[] { AaxCommandsIds.RdDevData, (byte) 0x00 }, PropertyDataType.PDT_UNSIGNED_CHAR)
                .ReadProperty(PropertyNumber, ObjectNumber, 2, PropertyDataType.PDT_UNSIGNED_CHAR, result => _model.OnDeviceData(result))
                .BuildOperation("DeviceData");
            _communicationController.Schedule(operation, Priority.Normal);
        }

        public void ActivateGeneralProperties()
        {
            // Channel numbers come from the model's channel configurations; this lazy Select is
            // materialized inside ActivateReadChannelRelatedProperties.
            ActivateReadChannelRelatedProperties(_model.ChannelsConfigurations.Select(cc => cc.ChannelNumber));
        }
        
        /// <summary>
        /// Writes [RdStateData, channel] and reads eight elements into OnStateData; the channel
        /// number in the operation name keeps each channel's operation distinct.
        /// </summary>
        public void ScheduleStateDataOperation(IBuilder builder, byte channel)
        {
            var operation = builder
                .WriteProperty(PropertyNumber, ObjectNumber, new[] {AaxCommandsIds.RdStateData, channel}, PropertyDataType.PDT_UNSIGNED_CHAR)
                .ReadProperty(PropertyNumber, ObjectNumber, 8, PropertyDataType.PDT_UNSIGNED_CHAR, result => _model.OnStateData(result))
                .BuildOperation($"Ch{channel}StateData");
            _communicationController.Schedule(operation, Priority.Normal);
        }
        
        /// <summary>
        /// Same write-then-read pattern with RdChData, feeding eight elements to OnChannelData.
        /// </summary>
        public void ScheduleReadChannelDataOperation(IBuilder builder, byte channel)
        {
            var operation = builder
                .WriteProperty(PropertyNumber, ObjectNumber, new[] {AaxCommandsIds.RdChData, channel}, PropertyDataType.PDT_UNSIGNED_CHAR)
                .ReadProperty(PropertyNumber, ObjectNumber, 8, PropertyDataType.PDT_UNSIGNED_CHAR, result => _model.OnChannelData(result))
                .BuildOperation($"Ch{channel}ChannelData");
            _communicationController.Schedule(operation, Priority.Normal);
        }

        /// <summary>
        /// Packs the channel into the low nibble and assignmentIndex minus one into the high
        /// nibble, so channel 2 with assignmentIndex 3 gives 0x22. The third byte is 0, where
        /// RecallScene sends 0x01. This read is scheduled for single execution, unlike the state
        /// and channel reads, and its reply goes to OnSceneDataRead.
        /// </summary>
        public void ScheduleReadSceneAssignmentOperation(IBuilder builder, byte channelIndex, byte assignmentIndex)
        {
            var inputChannelAndThreshold = (byte)((channelIndex & 0x0F) | ((assignmentIndex - 1) << 4));
            var writeBytes = new byte[] { AaxCommandsIds.RdSceneData, inputChannelAndThreshold, 0 };
            var operation = builder
                .WriteProperty(PropertyNumber, ObjectNumber, writeBytes, PropertyDataType.PDT_UNSIGNED_CHAR)
                .ReadProperty(PropertyNumber, ObjectNumber, 5, PropertyDataType.PDT_UNSIGNED_CHAR, rawData => _model.OnSceneDataRead(rawData))
                .BuildOperation($"Ch{channelIndex}ReadAssignment{assignmentIndex}Data");
            _communicationController.ScheduleOperationForSingleExecution(operation, Priority.Normal);
        }

        public void ActivateReadChannelRelatedProperties(IEnumerable<byte> channelIndexes)
        {
            // The controller is cleared before anything is scheduled, and every operation below is
            // built with one shared builder.
            _communicationController.Clear();
            IBuilder builder = new OperationBasedBuilder();

            ScheduleDeviceDataOperation(builder);

            // The hard cast throws InvalidCastException if the model's ReadConfigOverview is of
            // another type.
            var overview = (AaxReadConfigOverview) _model.ReadConfigOverview;

            // The sequence is materialized once because the loop enumerates it and it may be a
            // lazy query, such as the one from ActivateGeneralProperties.
            channelIndexes = channelIndexes.ToArray();
            foreach (var channelIndex in channelIndexes)
            {
                var channel = channelIndex;
                ScheduleStateDataOperation(builder, channel);
                ScheduleReadChannelDataOperation(builder, channel);

                // Scene assignment reads are skipped for channels whose scene instance is not in
                // use, but state and channel data are still scheduled for those channels.
                if (!overview.CheckIsScenesIstanceIsInUse(channel)) continue;

                // Schedules one single-execution read for each assignment that the model reports
                // as having a configured scene.
                CollectionUtils.ForEach(_model.GetAssignmentsWithConfiguredScenes(channel), assignmentIndex =>
                                                                                            {
                                                                                                    ScheduleReadSceneAssignmentOperation(builder, channelIndex, assignmentIndex);
                                                                                            });
            }
        }

        public void ActivateCalculatorProperties()
        {
            
        }

        public void ActivateLogicProperties()
        {
            
        }

        public void DeactivateAllProperties()
        {
            // Deactivation only clears the controller; nothing in the model is reset.
            _communicationController.Clear();
        }

    }
}
