/*
 * WSS device model that builds the operations read from the device at start-up and gathers channel
 * configurations from their replies. The constructor exposes the private _channelConfigurations
 * list as ChannelsConfigurations. Input channel reads append to that list, and threshold reads
 * overwrite entries inside it by channel index. CreateOperationsToReadInitially lists calculation,
 * logic, input channel and then threshold operations, so channel entries exist before threshold
 * replies index into them.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Knx.Bus.Common;
using ExtensionMethods = lanleLor.AnalogDevice.Model.ExtensionMethods;

namespace lanleLor.Wss.Model
{
	public interface IWssDevice : IAnalogDevice
	{
		RdDateTime RdDateTime { get; }
		ReadConfigOverview ReadConfigOverview { get; }
	}

	public class WssDevice : AnalogDeviceBase<WssDeviceDescriptor>, IWssDevice
	{
		public WssDevice(ICommunicationController communicationController, IConversionService conversionService) : base(communicationController, conversionService)
		{
			// Field initializers run before the constructor body, so the list is already created
			// here even though it is declared further down.
			ChannelsConfigurations = _channelConfigurations;
			ScallingService = new WssScalingService(this);
			NumberOfLoggerInstances = 0;
			ChannelInformation = new WssChannelInformation(this);
		}

		/// <summary>
		/// Exposes the interface's overview under its concrete type; the cast throws if the base
		/// object is of another type.
		/// </summary>
		public ReadConfigOverview ReadConfigOverview => (ReadConfigOverview)((IAnalogDevice)this).ReadConfigOverview;

		RdDateTime IWssDevice.RdDateTime => base.RdDateTime;

		protected override IOperation CreateReadThresholdConfigurationOperation(byte channelIndex, byte thresholdNumber)
		{
			// Writes the encoded channel and threshold selector to the object, then reads 32 bytes
			// back from it as that threshold's configuration.
			return Builder
				.WriteProperty(204, DeviceDescriptor.ThresholdsConfigurationObjectIndex, new[]
				{
					AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, thresholdNumber)
				}, PropertyDataType.UnsignedChar, 1)
				.ReadProperty(206, DeviceDescriptor.ThresholdsConfigurationObjectIndex, 32, PropertyDataType.UnsignedChar, 1)
				.BuildOperation(Operation.ThresholdConfiguration.Render(channelIndex, thresholdNumber), null, (data)  =>
				{
					// Replaces the threshold slot in an existing entry, so this channel's
					// configuration must already have been added, or ElementAt throws.
					_channelConfigurations.ElementAt(channelIndex).ThresholdConfigurations[thresholdNumber] = new ThresholdConfiguration(data);
				});
		}
        private readonly List<WssChannelConfiguration> _channelConfigurations = new List<WssChannelConfiguration>();

        private IOperation CreateReadInputChannelConfigurationOperation(byte channelIndex)
        {
            // Writes the encoded selector for the channel (threshold 0), then reads 24 bytes of
            // channel configuration.
            return Builder
                .WriteProperty(204, DeviceDescriptor.AnalogInputsObjectIndex, new[] {AnalogDevice.Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0)}, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(205, DeviceDescriptor.AnalogInputsObjectIndex, 24, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(Operation.InputChannelConfiguration.Render(channelIndex), null, data =>
                {
                    // Appends rather than indexing by channelIndex, so list position equals
                    // channel index only when replies arrive in channel order. The list is never
                    // cleared here, so each repeated read adds another entry.
                    _channelConfigurations.Add(new WssChannelConfiguration(data));
                });
		}

		public override IEnumerable<IOperation> CreateOperationsToReadInitially()
		{
			// These Select queries are lazy; the operations are only created when AddRange
			// enumerates them below.
			var calculationRange = Enumerable.Range(0, DeviceDescriptor.NumberOfCalculationInstances).Select(calcIdx => CreateReadCalculationConfigurationOperation((byte)calcIdx));
			var logicRange = Enumerable.Range(0, DeviceDescriptor.NumberOfLogicInstances).Select(logicIdx => CreateReadLogicConfigurationOperation((byte)logicIdx));
			var channelRange = Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels).Select(inputCh => CreateReadInputChannelConfigurationOperation((byte)inputCh));
			// Channel-major order: with 2 channels and 3 thresholds this yields 6 operations, in
			// the order (0,0), (0,1), (0,2), (1,0), (1,1), (1,2).
			var thresholdRange = Enumerable.Range(0, DeviceDescriptor.NumberOfInputChannels).SelectMany(inputChannel => Enumerable.Range(0, DeviceDescriptor.NumberOfThresholdsPerChannel).Select(thresholdNumber => CreateReadThresholdConfigurationOperation((byte)inputChannel, (byte)thresholdNumber)));

			var operations = new List<IOperation>();
			operations.AddRange(calculationRange);
			operations.AddRange(logicRange);
			operations.AddRange(channelRange);
			operations.AddRange(thresholdRange);
			return operations;
		}
	}
}
