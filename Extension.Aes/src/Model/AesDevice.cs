/*
 * Device model for the four-input sensor that builds the bus operations reading channel,
 * calculation and threshold configuration, plus a repeated read of general device data. Operation
 * callbacks fill AnalogInputChannelConfigurations. That list is also assigned to the base
 * ChannelsConfigurations, so the base class and the view models see the same list instance.
 * Threshold results are stored into entries of that list, so the channel configuration reads have
 * to complete before the threshold reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;
using static lanleLor.AnalogDevice.Utils;

namespace lanleLor.Aes.Model
{
    public class AesDevice : AnalogDeviceBase<AesDeviceDescriptor>, IAesDevice
    {
        public List<StandardAnalogInputChannelConfiguration> AnalogInputChannelConfigurations { get; } = new List<StandardAnalogInputChannelConfiguration>();
        public event EventHandler<RdDevData> DeviceDataRead;

        public AesDevice(ICommunicationController communicationController,
            IConversionService conversionService, IAesScallingService aesScallingService)
            : base(communicationController, conversionService)
        {
            ScallingService = aesScallingService;
            ChannelInformation = new AesChannelInformation(this);
            ChannelsConfigurations = AnalogInputChannelConfigurations;
        }

        /// <summary>
        /// Writes the encoded channel selector with threshold number 0 to the analog-inputs object,
        /// then reads the channel configuration back. The callback appends a new configuration, so
        /// entries end up in completion order, and reading a channel again adds another entry
        /// rather than replacing one.
        /// </summary>
        public IOperation CreateReadInputChannelConfigurationOperation(byte channelIndex)
        {
            return Builder.WriteProperty(204, DeviceDescriptor.AnalogInputsObjectIndex, new[] { EncodeInputChannelAndThresholdNumber(channelIndex, 0) },
              PropertyDataType.PDT_UNSIGNED_CHAR, 1)
              .ReadProperty(205, DeviceDescriptor.AnalogInputsObjectIndex, 24, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
              .BuildOperation(Operation.ReadConfigurationPointCurrentData.Render(channelIndex), null,
                data =>
                {
                  this.AnalogInputChannelConfigurations.Add(new StandardAnalogInputChannelConfiguration(data));
                });
        }

        protected override IOperation CreateReadThresholdConfigurationOperation(byte channelIndex, byte thresholdNumber)
        {
            return Builder.WriteProperty(204, DeviceDescriptor.ThresholdsConfigurationObjectIndex, new[] { EncodeInputChannelAndThresholdNumber(channelIndex, thresholdNumber) },
                PropertyDataType.PDT_UNSIGNED_CHAR, 1)
                .ReadProperty(206, DeviceDescriptor.ThresholdsConfigurationObjectIndex, 32, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
                .BuildOperation(Operation.ReadThresholdConfiguration.Render(channelIndex, thresholdNumber), null,
                    data =>
                    {
                        // ElementAt throws if the channel's configuration has not been added yet;
                        // otherwise the threshold slot is replaced in place.
                        this.AnalogInputChannelConfigurations.ElementAt(channelIndex).ThresholdConfigurations[thresholdNumber] = new ThresholdConfiguration(data);
                    });
        }

        /// <summary>
        /// With the descriptor's values this yields 4 channel reads, then 4 calculation reads, then
        /// 4 × 2 = 8 threshold reads, 16 operations in that order.
        /// </summary>
        public override IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            var operationsToRead = new List<IOperation>();

            operationsToRead.AddRange(
                Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                    .Select(inputCh => CreateReadInputChannelConfigurationOperation((byte)inputCh)));

            operationsToRead.AddRange(
                Enumerable.Range(0, DeviceDescriptor.NumberOfCalculationInstances)
                    .Select(calcIdx => CreateReadCalculationConfigurationOperation((byte)calcIdx)));

            operationsToRead.AddRange(
                Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                    .SelectMany(
                        inputChannel =>
                            Enumerable.Range(0, DeviceDescriptor.NumberOfThresholdsPerChannel).Select(thresholdNumber => CreateReadThresholdConfigurationOperation((byte)inputChannel, (byte)thresholdNumber))));

            return operationsToRead;
        }

        public void ScheduleGeneralDataRefresh()
        {
        CommunicationController.Clear(false);

        // Writes a two-byte request to the main communication object and reads two bytes back.
        var readGeneral = Builder.WriteProperty(201, DeviceDescriptor.MainCommunicationObjectId, new byte[] { AnalogDevice.ReadDataCommandsIds.RdDevData, 0 }, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
          .ReadProperty(201, DeviceDescriptor.MainCommunicationObjectId, 2, PropertyDataType.PDT_UNSIGNED_CHAR, 1)
          .BuildOperation(Operation.ReadShortId.Render(),
            null,
            data =>
            {
              // Replies that are missing or not exactly two bytes long are dropped without raising
              // DeviceDataRead.
              if (data == null || data.Length != 2)
                return;

              this.DeviceDataRead?.Invoke(this, new RdDevData(data));
            });

        // Scheduled as Repeated with Low priority, so the general data is polled rather than read
        // once.
        CommunicationController.Schedule(readGeneral, Priority.Low, ExecutionMode.Repeated);
        }
    }
}
