/*
 * Scaling service for the WSS device in which scaling and descaling of channel and threshold
 * values both return the given object unchanged. A value therefore passes between raw and
 * displayed form with no conversion, whatever the channel or its configuration.
 */
using lanleLor.AnalogDevice.Communication.Parsers;

namespace lanleLor.Wss.Model
{
	public interface IWssScallingService
	{
	}

	public class WssScalingService : IWssScallingService,
		AnalogDevice.Interfaces.IScallingService
	{
		private const double TemperatureScale = 0.1;
		private readonly IWssDevice _model;

		public WssScalingService(IWssDevice model)
		{
			_model = model;
		}

		public object ScaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
		{
			// Returns the same object reference; the channel number and configuration do not
			// affect the result.
			return value;
		}

		public object DescaleChannelValue(int channel, object value, ChannelConfiguration channelConfiguration)
		{
			return value;
		}

		public object ScaleThresholdValue(int channel, object value)
		{
			return value;
		}

		public object DescaleThresholdValue(int channel, object value)
		{
			return value;
		}
	}
}
