/*
 * Builds a simulated device whose default property values stand in for the device's replies. Each
 * value is a space-separated list of decimal bytes. The status, automatic-status, times and scene
 * entries use the same names OperationCreator gives its read operations, for channels 0 to 7.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza.Simulation
{
	internal class SimulatedDevicesCreator
	{
		/// <summary>
		/// Only branding, numberOfChannels, deviceType and extension reach the SimulatedDevice;
		/// deviceType also becomes the TypeDesignation value.
		/// </summary>
		public static SimulatedDevice Create(IBranding branding, byte numberOfChannels, ushort deviceType,
			string dravevioDeviceName, string velteVia, IExtension extension)
		{
			// Traced through the parsers: channel 2's status "2 2 0 2 0 20 0 0 255 16" gives mode
			// 2, PositionValid, height 0, slat 255 and InvertedSwitch, so IsFlapOpen is false.
			// Channel 0's times "2 0 0 100 0 100 0 120 5 7" give 10 up, 10 down, a slat time of
			// 1400 and 7 steps. Every automatic status has byte 3 = 4, so only PresenceActive is
			// set. Status entries are 10 bytes, so their extended fields are decoded too.
			return new SimulatedDevice(branding, numberOfChannels, deviceType, extension)
			{
				CommonDefaultValues = new List<PropertyValue>
				{
					new PropertyValue { Name = "Application", Value = "0" },
					new PropertyValue { Name = "Manufacturer", Value = "0" },
					new PropertyValue { Name = "ApplicationVersion", Value = "0 2 160 88 16" },
					new PropertyValue { Name = "TypeDesignation", Value = $"{deviceType:D}" },
					new PropertyValue { Name = "Manufacturer", Value = "0" },
					new PropertyValue { Name = "ApplicationName", Value = "Split Unit Gateway" },
					new PropertyValue { Name = "ProgrammingMode", Value = "0" },

					new PropertyValue { Name = "Ch0.ReadScenesConfiguration", Value = "7 0 0 0 0 0 0 128" },
					new PropertyValue { Name = "Ch1.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch2.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch3.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch4.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch5.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch6.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },
					new PropertyValue { Name = "Ch7.ReadScenesConfiguration", Value = "1 0 0 0 0 0 0 0" },

					new PropertyValue { Name = "Read.Channel0.Status", Value = "2 0 0 252 0 16 0 0 0 74" },
					new PropertyValue { Name = "Read.Channel1.Status", Value = "2 1 0 2 0 20 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel2.Status", Value = "2 2 0 2 0 20 0 0 255 16" },
					new PropertyValue { Name = "Read.Channel3.Status", Value = "2 3 0 0 0 16 0 0 0 8" },
					new PropertyValue { Name = "Read.Channel4.Status", Value = "2 4 0 0 0 16 0 0 0 8" },
					new PropertyValue { Name = "Read.Channel5.Status", Value = "2 5 0 0 0 16 0 0 0 8" },
					new PropertyValue { Name = "Read.Channel6.Status", Value = "2 6 0 0 0 16 0 0 0 8" },
					new PropertyValue { Name = "Read.Channel7.Status", Value = "2 7 0 0 0 16 0 0 0 8" },

					new PropertyValue { Name = "Read.Channel0.AutomaticStatus", Value = "2 0 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel1.AutomaticStatus", Value = "2 1 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel2.AutomaticStatus", Value = "2 2 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel3.AutomaticStatus", Value = "2 3 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel4.AutomaticStatus", Value = "2 4 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel5.AutomaticStatus", Value = "2 5 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel6.AutomaticStatus", Value = "2 6 0 4 0 0 0 0" },
					new PropertyValue { Name = "Read.Channel7.AutomaticStatus", Value = "2 7 0 4 0 0 0 0" },

					new PropertyValue { Name = "Read.Channel0.Times", Value = "2 0 0 100 0 100 0 120 5 7" },
					new PropertyValue { Name = "Read.Channel1.Times", Value = "2 1 0 88 2 88 2 0 0 7" },
					new PropertyValue { Name = "Read.Channel2.Times", Value = "2 2 0 88 2 88 2 0 0 7" },
					new PropertyValue { Name = "Read.Channel3.Times", Value = "2 3 0 50 0 50 0 120 5 7" },
					new PropertyValue { Name = "Read.Channel4.Times", Value = "2 4 0 50 0 50 0 120 5 7" },
					new PropertyValue { Name = "Read.Channel5.Times", Value = "2 5 0 50 0 50 0 120 5 7" },
					new PropertyValue { Name = "Read.Channel6.Times", Value = "2 6 0 50 0 50 0 120 5 7" },
					new PropertyValue { Name = "Read.Channel7.Times", Value = "2 7 0 50 0 50 0 120 5 7" }
				}
			};
		}
	}
}
