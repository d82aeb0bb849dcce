/*
 * Extends the analog device model contract: logger configuration and data are pushed to
 * subscribers through events, while everything else is exposed as get-only properties that callers
 * cannot replace.
 */
using System;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.Wzs.FirmwareUpdate;

namespace lanleLor.Wzs.Model {
	public interface IWzsModel : IAnalogDeviceModel {
		event EventHandler<EventArgs< LoggerConfiguration>> LoggerConfigurationEvent;
		event EventHandler<EventArgs<LoggerData>> LoggerDataEvent;
		IFirmwareUpdater FirmwareUpdater { get; }
		IBootLoaderCommunicationProvider BootLoaderCommunicationProvider { get; }
		RdDateTime RdDateTime { get; }
		RdGeoPosition RdGeoPosition { get; }
		ReadDateTimeConf ReadDateTimeConf { get; }
		RdDevData RdDevData { get; }
		String FirmwareVersion { get; }
		String BootloaderVersion { get; }
		string HardwareVersion { get; }
		/// <summary>
		/// Sensor state is a bare integer, and this contract gives no meaning to its values.
		/// </summary>
		int StateOfSensor { get; }
	}
}
