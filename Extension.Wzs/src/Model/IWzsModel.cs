/*
 * Device model that combines the analog device model, disposal, change notification and input
 * descriptor provision. It raises events carrying logger configuration and logger data. It gives
 * access to the firmware updater and the bootloader link provider. It also exposes the RdDateTime,
 * RdGeoPosition, ReadDateTimeConf and RdDevData objects, the firmware, bootloader and hardware
 * versions, and the sensor state.
 */
using System;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Model;
using lanleLor.Wzs.FirmwareUpdate;

namespace lanleLor.Wzs.Model
{
    public interface IWzsModel:
        IAnalogDeviceModel, 
        IDisposable, 
        System.ComponentModel.INotifyPropertyChanged, 
        IAnalogInputDeviceDescriptorProvider
    {
        event EventHandler<EventArgs<LoggerConfiguration>> LoggerConfigurationEvent;
        event EventHandler<EventArgs<LoggerData>> LoggerDataEvent;

        IFirmwareUpdater FirmwareUpdater { get; }
        IBootLoaderCommunicationProvider BootLoaderCommunicationProvider { get; }

        RdDateTime RdDateTime { get; }
        RdGeoPosition RdGeoPosition { get; }
        ReadDateTimeConf ReadDateTimeConf { get; }
        RdDevData RdDevData { get; }

        string FirmwareVersion { get; }
        string BootloaderVersion { get;  }

        string HardwareVersion { get; }

        int StateOfSensor{ get; }
    }
}
