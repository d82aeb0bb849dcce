/*
 * Holds an output's fixed zero-based index and the control function set from device replies.
 */
namespace Extension.LightDevices.Model
{
	public class Output
	{
		public byte OutputIndex { get; }

		public ControlFunction ControlFunction { get; set; }

		public Output(byte index)
		{
			OutputIndex = index;
		}
	}
}
