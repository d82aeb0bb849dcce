/*
 * Decodes the device-status reply for one channel into properties. Bytes 3–6 hold mode and enable
 * bits, activity bits, motor and position bits, and alarm bits, and bytes 7–8 hold the height and
 * slat positions. A 10th byte adds travel detection, positions, the inverted switch and the limit
 * mode. Replies shorter than 9 bytes leave every property at its default; replies of exactly 9
 * bytes skip the 10th-byte fields.
 */
namespace lanleLor.Lanvaza.Model
{
	public class ChannelStatus
	{
		private const byte ForcedOperationMask = 0x30;
		private const byte LimitTravelRangeModeMask = 0x60;
		private const byte BlockEnabledMask = 0x80;

		#region General

		public byte Channel { get; }

		public OperatingMode OperatingMode { get; }

		public bool AutomaticEnabled { get; }

		public bool HeatingCoolingEnabled { get; }

		public bool PositiveControlEnabled { get; }

		public bool WindAlarm1 { get; }

		public bool WindAlarm2 { get; }

		public bool WindAlarm3 { get; }

		public bool RainAlarm { get; }

		public bool FrostAlarm { get; }

		public bool LockActive { get; }

		public bool ForcedOperation { get; }

		public bool ManualOperationActive { get; }

		public bool HeatingCoolingActive { get; }

		public bool AutomaticSunProtection { get; }

		public bool LimitedTravelRangeIsActive { get; }

		public bool ScenesEnabled { get; }

		public bool MotorError { get; }

		public bool MotorInMotion { get; }

		/// <summary>
		/// True if any of the byte-6 bits 0–6 read as set.
		/// </summary>
		public bool AnyAlarmActive => WindAlarm1 || WindAlarm2 || WindAlarm3 || RainAlarm || FrostAlarm || LockActive ||
									  ForcedOperation;

		#endregion

		#region Extended

		public byte PositionHeight { get; }

		public byte PositionSlat { get; }

		public bool PositionValid { get; }

		public bool SlatValid { get; }

		public bool TravelDetectionEnabled { get; }

		public bool PositionsEnabled { get; }

		public bool DirectOperationEnabled { get; }

		public bool InvertedSwitch { get; }

		public bool BlockEnabled { get; }

		public ForcedOperationMode ForcedOperationMode { get; }

		public bool ForcedOperationEnabled => ForcedOperationMode == ForcedOperationMode.OneBit;

		public LimitTravelRangeMode LimitTravelRangeMode { get; }

		/// <summary>
		/// Height 0 counts as open, unless InvertedSwitch is set, in which case any nonzero height
		/// counts as open.
		/// </summary>
		public bool IsFlapOpen
		{
			get
			{
				if (InvertedSwitch)
				{
					return PositionHeight != 0x00;
				}
				return PositionHeight == 0x00;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The status before the device has answered: nothing set.
		/// </summary>
		public ChannelStatus(byte channel)
			: this(channel, new byte[0])
		{
		}

		public ChannelStatus(byte channel, byte[] rawData)
		{
			Channel = channel;
			if (rawData.Length < 9)
			{
				return;
			}

			// Simulator channel 0 sends byte 3 = 0xFC: mode 0, automatic, heating/cooling,
			// positive control, scenes and block all true, and ForcedOperationMode = 0x30 >> 4 =
			// 3.
			OperatingMode = (OperatingMode)(rawData[3] & 0x03);
			AutomaticEnabled = (rawData[3] & 0x04) == 0x04;
			HeatingCoolingEnabled = (rawData[3] & 0x08) == 0x08;
			PositiveControlEnabled = (rawData[3] & 0x30) != 0;
			ScenesEnabled = (rawData[3] & 0x40) == 0x40;
			// Bits 4–5 are also tested together for PositiveControlEnabled above, so any nonzero
			// mode makes that true.
			ForcedOperationMode = (ForcedOperationMode)((rawData[3] & ForcedOperationMask) >> 4);
			BlockEnabled = (rawData[3] & BlockEnabledMask) == BlockEnabledMask;

			ManualOperationActive = (rawData[4] & 0x01) == 0x01;
			HeatingCoolingActive = (rawData[4] & 0x40) == 0x40;
			AutomaticSunProtection = (rawData[4] & 0x80) == 0x80;

			MotorError = (rawData[5] & 0x01) == 0x01;
			MotorInMotion = (rawData[5] & 0x02) == 0x02;
			// Simulator channel 2 sends 20 (0x14) here, so only PositionValid is set.
			PositionValid = (rawData[5] & 0x04) == 0x04;
			SlatValid = (rawData[5] & 0x08) == 0x08;
			LimitedTravelRangeIsActive = (rawData[5] & 0x20) == 0x20;
			DirectOperationEnabled = (rawData[5] & 0x40) == 0x40;

			WindAlarm1 = (rawData[6] & 0x01) == 0x01;
			WindAlarm2 = (rawData[6] & 0x02) == 0x02;
			WindAlarm3 = (rawData[6] & 0x04) == 0x04;
			RainAlarm = (rawData[6] & 0x08) == 0x08;
			FrostAlarm = (rawData[6] & 0x10) == 0x10;
			LockActive = (rawData[6] & 0x20) == 0x20;
			ForcedOperation = (rawData[6] & 0x40) == 0x40;

			// Positionsrueckmeldung 0x00:Oben/Auf 0xFF:Unten/Zu
			PositionHeight = rawData[7];
			PositionSlat = rawData[8];

			// A 9-byte reply stops here, and the four fields below stay false or 0.
			if (rawData.Length < 10)
			{
				return;
			}

			TravelDetectionEnabled = (rawData[9] & 0x01) == 1;
			PositionsEnabled = (rawData[9] & 0x02) == 2;
			InvertedSwitch = (rawData[9] & 0x10) == 16;
			// Simulator channel 0 sends 74 (0x4A): PositionsEnabled is true,
			// TravelDetectionEnabled and InvertedSwitch are false, and the mode is 0x40 >> 5 = 2.
			LimitTravelRangeMode = (LimitTravelRangeMode)((rawData[9] & LimitTravelRangeModeMask) >> 5);
		}

		#endregion
	}
}
