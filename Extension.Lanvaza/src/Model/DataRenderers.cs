/*
 * Turns raw position bytes into display text and end-position states. Outside flap mode, 0–255
 * scales to a whole percent; in flap mode the slat shows "-" and the height shows an open or
 * closed text.
 */
using lanleLor.Base;

namespace lanleLor.Lanvaza.Model
{
	public static class DataRenderers
	{
		public static string RenderSlatPosition(OperatingMode operatingMode, byte position)
		{
			// Rounded with no decimals, so 128 gives 100 × 128 / 255 ≈ 50.2, shown as "50 %".
			return operatingMode != OperatingMode.FlapMode ? $"{100 * position / 255d:0} %" : "-";
		}

		public static string RenderHeightPosition(ChannelStatus channelStatus, byte position)
		{
			return channelStatus.OperatingMode != OperatingMode.FlapMode ? $"{100 * position / 255d:0} %" : RenderFlapPosition(position, channelStatus);
		}

		public static Status ConvertToUpperPositionStatus(OperatingMode operatingMode, byte position)
		{
			// Only position 0 counts as the upper end reached; 1 and above give Off.
			return operatingMode != OperatingMode.FlapMode ? position!=0?Status.Off:Status.Reached : Status.Unsupported;
		}

		public static Status ConvertToLowerPositionStatus(OperatingMode operatingMode, byte position)
		{
			// Only 255 counts as the lower end reached.
			return operatingMode != OperatingMode.FlapMode ? position != 255 ? Status.Off : Status.Reached : Status.Unsupported;
		}

		public static string RenderFlapPosition(byte position, ChannelStatus channelStatus)
		{
			// The text depends on channelStatus.IsFlapOpen, which already takes the inverted
			// switch into account.
			return channelStatus.IsFlapOpen
				? Localization.LocalizableStrings.Messages["Open"].ToString()
				: Localization.LocalizableStrings.Messages["Close"].ToString();
		}
	}
}
