/*
 * Builds the Wss device model on the analog device base class. The constructor plugs in the Wss
 * channel list, a scaling service and the channel-range logic. CreateOperationsToReadInitially
 * returns the operations that read the configuration for each calculation, logic instance, input
 * channel and threshold. The callbacks of the read operations store the decoded data in the shared
 * channel list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;
using Knx.Bus.Common;

namespace lanleLor.Wss.Model
{
    public class WssDevice : AnalogDeviceBase<WssDeviceDescriptor>,  IWssDevice
    {
        public WssDevice(ICommunicationController communicationController, IConversionService conversionService)
            : base(communicationController, conversionService)
        {
            // Field initializers run before the constructor body, so the base class gets the same
            // list instance and sees entries added later by the read callbacks.
            ChannelsConfigurations = _channelConfigurations;
            ScallingService = new WssScalingService(this);
            NumberOfLoggerInstances = 0;

            ChannelInformation = new WssChannelInformation(this);
        }
        /// <summary>
        /// Exposes the base class's explicit IAnalogDevice.ReadConfigOverview as the concrete type.
        /// The cast throws if the base holds any other type.
        /// </summary>
        public ReadConfigOverview ReadConfigOverview => (ReadConfigOverview)((IAnalogDevice)this).ReadConfigOverview;
        private readonly List<WssChannelConfiguration> _channelConfigurations = new List<WssChannelConfiguration>();

        /// <summary>
        /// Writes the encoded channel and threshold number to property 204, then reads property 206
        /// of the thresholds object. The callback finds the channel's entry by index, so that
        /// channel's configuration must already be in the list.
        /// </summary>
        protected override IOperation CreateReadThresholdConfigurationOperation(byte channelIndex, byte thresholdNumber)
        {
            return Builder
                .WriteProperty(204, DeviceDescriptor.ThresholdsConfigurationObjectIndex,
                    new[] { AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, thresholdNumber) },
                    PropertyDataType.UnsignedChar, 1)
                .ReadProperty(206, DeviceDescriptor.ThresholdsConfigurationObjectIndex, 32, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(
                    Operation.ReadConfigThresholds.Render(channelIndex,
                        thresholdNumber),
                    null,
                    data => { _channelConfigurations.ElementAt(channelIndex).ThresholdConfigurations[thresholdNumber] = new ThresholdConfiguration(data); });
        }
        /// <summary>
        /// Uses the same write-then-read pattern with threshold number 0 and property 205. Each
        /// callback appends to the list, so list order follows callback order, not channelIndex.
        /// </summary>
        private IOperation CreateReadInputChannelConfigurationOperation(byte channelIndex)
        {
            return Builder
                .WriteProperty(204, DeviceDescriptor.AnalogInputsObjectIndex,
                    new[] { AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex,0) },
                    PropertyDataType.UnsignedChar, 1)
                .ReadProperty(205, DeviceDescriptor.AnalogInputsObjectIndex, 24, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(Operation.ReadConfigInputValue.Render(channelIndex), null, data => { _channelConfigurations.Add(new WssChannelConfiguration(data)); });
            
        }
        public override IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            var operations = new List<IOperation>();
            operations.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfCalculationInstances)
                .Select(calcIdx => CreateReadCalculationConfigurationOperation((byte)calcIdx)));
            operations.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfLogicInstances)
                .Select(logicIdx => CreateReadLogicConfigurationOperation((byte)logicIdx)));
            // Channel reads are queued before all threshold reads, whose callbacks index into the
            // list these reads fill.
            operations.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
                .Select(inputCh => CreateReadInputChannelConfigurationOperation((byte)inputCh)));
            // Thresholds are listed channel by channel. With 4 channels and 2 thresholds this
            // gives (0,0), (0,1), (1,0) … (3,1), which is 8 operations.
            operations.AddRange(Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels)
            .SelectMany(inputChannel => Enumerable.Range(0, DeviceDescriptor.NumberOfThresholdsPerChannel)
                .Select(thresholdNumber => CreateReadThresholdConfigurationOperation((byte)inputChannel, (byte)thresholdNumber))));
            return operations;
        }
        /// <summary>
        /// Forwards the interface member to the base class's RdDateTime.
        /// </summary>
        RdDateTime IWssDevice.RdDateTime => base.RdDateTime;
    }
}
