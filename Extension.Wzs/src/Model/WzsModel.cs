/*
 * Keeps typed views of a measuring device's read data up to date. It listens for change
 * notifications on the shared read data, takes the value that changed, turns it into a byte array
 * and builds a new typed object: geo position, clock settings or device data. Changes to logger
 * configuration and logger data are passed on as events instead of being stored. On construction
 * it reads firmware, bootloader and hardware versions and the sensor state once through the
 * bootloader link, and it gives the channel information service a reference back to this model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Interfaces;
using lanleLor.GUI.Interfaces;
using lanleLor.Utils;
using lanleLor.Wzs.FirmwareUpdate;

namespace lanleLor.Wzs.Model
{
    public class WzsModel : AnalogDeviceModelBase<WzsDeviceDescriptor>, IWzsModel
    {
        private RdGeoPosition _rdGeoPosition;
        private ReadDateTimeConf _readDateTimeConf;
        private RdDevData _rdDevData;

        public WzsModel(ICommunicationService communicationService, IBootLoaderCommunicationProvider bootLoaderCommunicationProvider, IFirmwareUpdater firmwareUpdater,
            CommonData data, IConversionService conversionService, IWzsScallingService wzsScallingService, IWzsChannelInformation channelInformation) : base(data, conversionService, communicationService)
        {
            BootLoaderCommunicationProvider = bootLoaderCommunicationProvider;
            FirmwareUpdater = firmwareUpdater;
            ((INotifyPropertyChanged)Data.Read).PropertyChanged += WzsModelPropertyChanged;
            ChannelsConfigurations = InitializeChannelsConfigurations<WzsChannelConfiguration>(Data);
            // The channel information object receives this model before the constructor has
            // finished.
            channelInformation.WzsModel = this;
            ChannelInformation = channelInformation;
            ScallingService = wzsScallingService;
            // Both refreshes run once here, so the clock settings and version properties hold
            // values before any change notification arrives.
            RefreshReadDateTime();
            RefreshFirmwareAndSensorInformation();
        }

        public IFirmwareUpdater FirmwareUpdater { get; private set; }

        public IBootLoaderCommunicationProvider BootLoaderCommunicationProvider { get; private set; }

        public RdGeoPosition RdGeoPosition
        {
            get { return _rdGeoPosition; }
            set
            {
                _rdGeoPosition = value;
                OnPropertyChanged(() => RdGeoPosition);
            }
        }

        public ReadDateTimeConf ReadDateTimeConf
        {
            get { return _readDateTimeConf; }
            set
            {
                _readDateTimeConf = value;
                OnPropertyChanged(() => ReadDateTimeConf);
            }
        }

        public RdDevData RdDevData
        {
            get { return _rdDevData; }
            set
            {
                _rdDevData = value;
                OnPropertyChanged(() => RdDevData);
            }
        }

        public string FirmwareVersion { get; private set; }

        public string BootloaderVersion { get; private set; }

        public string HardwareVersion { get; private set; }

        public int StateOfSensor { get; private set; }

        /// <summary>
        /// Each refresh replaces the whole object, so PropertyChanged fires with a new instance. A
        /// null raw value returns early and leaves the previous object in place.
        /// </summary>
        private void RefreshGeoPosition()
        {
            if (Data.Read.RdGeoPosition == null) return;
            byte[] raw = ArrayUtils.ConvertToByteArray(Data.Read.RdGeoPosition);
            RdGeoPosition = new RdGeoPosition(raw);
        }

        private void RefreshReadDateTime()
        {
            byte[] raw = ArrayUtils.ConvertToByteArray(Data.Read.ReadDateTimeConfig);
            ReadDateTimeConf = new ReadDateTimeConf(raw);
        }

        private void RefreshDevData()
        {
            if (Data.Read.RdDevData == null) return;
            byte[] raw = ArrayUtils.ConvertToByteArray(Data.Read.RdDevData);
            RdDevData = new RdDevData(raw);
        }

        /// <summary>
        /// A failure to open the bootloader link or read the versions is only logged. The version
        /// strings then stay null, StateOfSensor stays 0, and construction still completes.
        /// </summary>
        private void RefreshFirmwareAndSensorInformation()
        {
            try
            {
                var bootVersionInfo = BootLoaderCommunicationProvider.GetBootLoaderCommunication().ReadVersionInformation();
                FirmwareVersion = bootVersionInfo.FirmwareVersion;
                BootloaderVersion = bootVersionInfo.BootloaderVersion;
                HardwareVersion = bootVersionInfo.HardwareVersion;
                StateOfSensor = bootVersionInfo.StateOfSensorRaw;
            }
            catch (Exception exc)
            {
                Logger.LogError(exc,"Error when reading boot version.");
            }
        }

        /// <summary>
        /// Logger names are matched by prefix, so every property whose name starts with
        /// RdLoggerConfig or RdLoggerData goes to the same handler. These checks come before the
        /// switch, so such names never reach it. The raw value is looked up by the changed
        /// property's name in Data.Read.
        /// </summary>
        private void WzsModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var keyValuePairs = (IDictionary<string, object>)Data.Read;
                if (e.PropertyName.StartsWith("RdLoggerConfig"))
                {
                    var data = ArrayUtils.ConvertToByteArray(keyValuePairs[e.PropertyName]);
                    OnLoggerConfigurationUpdate(new LoggerConfiguration(data));
                    return;
                }
                if (e.PropertyName.StartsWith("RdLoggerData"))
                {
                    var rawData = keyValuePairs[e.PropertyName];
                    if (rawData != null)
                    {
                        var data = ArrayUtils.ConvertToByteArray(rawData);
                        OnLoggerDataUpdate(new LoggerData(data));
                    }
                    else
                    {
                        // A null logger data value raises no event.
                        Logger.LogError("Corrupted property value {0}",e.PropertyName);
                    }
                    return;
                }
                // Any other property name is ignored.
                switch (e.PropertyName)
                {
                    case "RdGeoPosition":
                            RefreshGeoPosition();
                        break;
                    case "ReadDateTimeConfig":
                            RefreshReadDateTime();
                        break;
                    case "RdDevData":
                            RefreshDevData();
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception from the lookup or from parsing is logged and kept here, so it
                // does not reach the code that raised the notification.
                Logger.LogError(exc,exc.Message);
            }
        }

        public event EventHandler<EventArgs<LoggerConfiguration>> LoggerConfigurationEvent;

        public event EventHandler<EventArgs<LoggerData>> LoggerDataEvent;
        
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnLoggerConfigurationUpdate(LoggerConfiguration loggerConfiguration)
        {
            if (LoggerConfigurationEvent != null)
            {
                LoggerConfigurationEvent(this, new EventArgs<LoggerConfiguration>(loggerConfiguration));
            }
        }

        protected void OnLoggerDataUpdate(LoggerData loggerData)
        {
            if (LoggerDataEvent != null)
            {
                LoggerDataEvent(this, new EventArgs<LoggerData>(loggerData));
            }
        }

        /// <summary>
        /// Returns a new descriptor on every call.
        /// </summary>
        public IAnalogDeviceDescriptor GetAnalogDeviceDescriptor()
        {
            return new WzsDeviceDescriptor();
        }

        /// <summary>
        /// This explicit implementation exposes the base class RdDateTime through IWzsModel.
        /// </summary>
        RdDateTime IWzsModel.RdDateTime
        {
            get { return base.RdDateTime; }
        }
    }
}
