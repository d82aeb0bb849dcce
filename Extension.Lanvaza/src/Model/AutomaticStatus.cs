/*
 * Decodes the automatic-mode reply for one channel: byte 3 holds six flags in bits 0–5, bytes 4
 * and 5 hold the automatic height and slat positions, and bytes 6–7 hold the room temperature.
 */
using System;
using lanleLor.Utils;

namespace lanleLor.Lanvaza.Model
{
	public class AutomaticStatus
	{
		public byte Channel { get; }

		public bool AutomaticActive { get; }

		public bool SunActive { get; }

		public bool PresenceActive { get; }

		public bool HeatingActive { get; }

		public bool CoolingActive { get; }

		public bool AutoDisableActive { get; }

		public byte PositionHeightAutomatic { get; }

		public byte PositionSlatAutomatic { get; }

		public short RoomTemperature { get; }

		/// <summary>
		/// The status before the device has answered: nothing set.
		/// </summary>
		public AutomaticStatus(byte channel)
			: this(channel, new byte[0])
		{
		}

		public AutomaticStatus(byte channel, byte[] rawData)
		{
			Channel = channel;
			// With fewer than 8 bytes every flag stays false and every value stays 0.
			if (rawData.Length < 8)
			{
				return;
			}
			AutomaticActive = (rawData[3] & 0x1) == 1;
			SunActive = (rawData[3] & 0x2) == 2;
			PresenceActive = (rawData[3] & 0x4) == 4;
			HeatingActive = (rawData[3] & 0x8) == 8;
			// The simulator's byte 3 of 4 sets only PresenceActive.
			CoolingActive = (rawData[3] & 0x10) == 16;
			AutoDisableActive = (rawData[3] & 0x20) == 32;
			PositionHeightAutomatic = rawData[4];
			PositionSlatAutomatic = rawData[5];
			// The two bytes are read in machine byte order, decoded by EIS5Type and rounded to
			// whole degrees.
			var analogueValue = BitConverter.ToInt16(rawData, 6);
			RoomTemperature = (short)Math.Round(EIS5Type.GetValue(analogueValue));
		}
	}
}
