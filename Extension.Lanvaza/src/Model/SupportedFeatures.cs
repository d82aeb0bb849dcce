/*
 * Derives the device's feature set from its application version. Version 1.2 or later turns on all
 * six feature flags and uses 10-byte status requests; older versions get 9 bytes and none of those
 * flags.
 */
using System;

namespace lanleLor.Lanvaza.Model
{
	internal class SupportedFeatures
	{
		internal bool InvertedOutput { get; }

		internal bool Scenes { get; }

		internal bool LockObject { get; }

		internal bool TravelDetection { get; }

		internal bool LimitedTravelRangeByObject { get; }

		internal bool EndlessStepping { get; }

		internal byte NumberOfBytesInRequestsForDeviceStatus { get; }

		/// <summary>
		/// These three come from the caller and can be changed after construction.
		/// </summary>
		internal TriggerMode TriggerMode { get; set; }

		internal bool HasMotorError { get; set; }

		internal bool HasManualStatus { get; set; }

		public SupportedFeatures(System.Version applicationVersion, TriggerMode triggerMode, bool hasMotorError, bool hasManualStatus)
		{
			TriggerMode = triggerMode;
			HasMotorError = hasMotorError;
			HasManualStatus = hasManualStatus;
			if (applicationVersion >= new System.Version("1.2"))
			{
				InvertedOutput = true;
				Scenes = true;
				LockObject = true;
				TravelDetection = true;
				LimitedTravelRangeByObject = true;
				EndlessStepping = true;
				// 9 bytes cover ChannelStatus's general fields, and the 10th adds its extended
				// fields.
				NumberOfBytesInRequestsForDeviceStatus = 10;
			}
			else
			{
				NumberOfBytesInRequestsForDeviceStatus = 9;
			}
		}
	}
}
