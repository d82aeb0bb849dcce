/*
 * Shared base for pump event data. It holds the channel and pump index that both pump event types
 * pass to it.
 */
namespace Extension.Hvac.Model
{
	using System;

	public abstract class PumpDataEventArgsBase : EventArgs
	{
		public byte Channel { get; }

		public byte PumpIndex { get; }

		protected PumpDataEventArgsBase(byte channel, byte pumpIndex)
		{
			this.Channel = channel;
			this.PumpIndex = pumpIndex;
		}
	}
}
