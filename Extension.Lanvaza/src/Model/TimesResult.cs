/*
 * Decodes travel and slat timings from a reply of at least 10 bytes; a shorter array throws
 * IndexOutOfRangeException.
 */
namespace lanleLor.Lanvaza.Model
{
	public class TimesResult
	{
		public byte Channel { get; }

		public ushort TotalTravelTimeUp { get; }

		public ushort TotalTravelTimeDown { get; }

		public ushort SlatTurnTime { get; }

		public byte SlatSteps { get; }

		public TimesResult(byte channel, byte[] rawData)
		{
			Channel = channel;
			// Two little-endian bytes, divided by 10 with integer division: "88 2" gives 600 / 10
			// = 60.
			TotalTravelTimeUp = (ushort) (((rawData[4] << 8) + rawData[3]) / 10);
			TotalTravelTimeDown = (ushort) (((rawData[6] << 8) + rawData[5]) / 10);
			// Not divided: simulator bytes "120 5" give 5 × 256 + 120 = 1400.
			SlatTurnTime = (ushort) ((rawData[8] << 8) + rawData[7]);
			SlatSteps = rawData[9];
		}
	}
}
