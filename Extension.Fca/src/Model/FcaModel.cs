/*
 * Builds the fan coil actuator's channel configurations once, at construction, from values already
 * held in the shared read data, and then listens for changes to that data. When a changed
 * property's name starts with a known read prefix, its value is turned into bytes and decoded into
 * a fan, valve, binary input, output or priority record, which is passed to subscribers through
 * the matching event. Names for channel configuration properties come from a names generator built
 * from the device descriptor, so the generator must exist before any configuration is built. Two
 * read config overviews are decoded separately and stay null when their data cannot be read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Interfaces;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Services;
using lanleLor.Fca.Data;
using lanleLor.Fca.Model.ConfigOverviews;
using lanleLor.Fca.Model.Configuration;
using lanleLor.Fca.Model.Properties;
using JetBrains.Annotations;
using EventArgs = lanleLor.AnalogDevice.EventArgs.EventArgs;
using lanleLor.Utils;

namespace lanleLor.Fca.Model
{
    public class FcaModel : AnalogDeviceModelBase<FcaDeviceDescriptor>, IFcaModel
    {
        /// <summary>
        /// Supplies the channel numbers and the per-channel property names used to find
        /// configurations in the read dictionary; it is created from the descriptor in the
        /// constructor and never replaced.
        /// </summary>
        [NotNull]
        private readonly IFcaPropertiesNamesGenerator _fcaPropertiesNamesGenerator;

        /// <summary>
        /// The steps run in a fixed order: the names generator first, because
        /// InitializeChannelConfigurations reads its channel lists and name builders; then the
        /// overviews and configurations; and the change handler last, so no decoding event fires
        /// before the configurations exist.
        /// </summary>
        public FcaModel([NotNull] CommonData commonData, [NotNull] IConversionService conversionService, [NotNull] ICommunicationService communicationService, [NotNull] FcaDeviceDescriptor fcaDeviceDescriptor)
            : base(commonData, conversionService, communicationService)
        {
            _fcaPropertiesNamesGenerator = new FcaPropertiesNamesGenerator(fcaDeviceDescriptor);
            // Both overviews read from Data.Read; a failure is logged inside each method and does
            // not stop construction.
            RefreshFcaValvesReadCfgOverview();
            RefreshFcaBinaryInputsReadCfgOverview();

            // Also fills ValveChannelConfigurations, BinaryInputChannelConfigurations and
            // AnalogInputChannelConfigurations as a side effect; all of them reflect only what had
            // been read at this moment.
            ChannelsConfigurations = InitializeChannelConfigurations(commonData);
            ChannelInformation = new FcaChannelInformation(this);
            ScallingService = new DefaultScallingService();

            // TypeDesignation is fetched by dynamic binding, so if that member is absent the
            // lookup fails at run time and throws out of the constructor, because it is not caught
            // here as the overview reads are; the converted value is cast to ushort.
            DeviceType = (ushort) DeviceTypeConverter.ConvertDeviceType((commonData.Read as dynamic).TypeDesignation);

            ((INotifyPropertyChanged) Data.Read).PropertyChanged += FcaModelPropertyChanged;
        }

        /// <summary>
        /// Returns the raw bytes of a read property, or an empty array when the name is absent or
        /// its value is null, so the decoders in FcaModelPropertyChanged always receive a non-null
        /// array, possibly of length zero.
        /// </summary>
        private byte[] GetValueOfProperty(string propertyName)
        {
            IDictionary<string, object> readDictionary = (IDictionary<string, object>) Data.Read;

            if (readDictionary.ContainsKey(propertyName))
            {
                object value = readDictionary[propertyName];

                if (value != null)
                {
                    return ArrayUtils.ConvertToByteArray(value);
                }
            }

            return new byte[0];
        }

        /// <summary>
        /// Routes a change by name prefix, because per-channel properties end in a suffix such as
        /// "_0" or "_2" added by the names generator; for example, a change to
        /// "SetReadIdAndReadValveChannelData_1" matches the valve branch and raises
        /// ValveChannelDataUpdatedEvent with the decoded bytes. Only the first matching branch
        /// runs, and names that match no prefix are ignored.
        /// </summary>
        private void FcaModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndReadFanData"))
            {
                byte[] readArray = GetValueOfProperty(propertyChangedEventArgs.PropertyName);
                OnFanDataUpdatedEvent(new FcaFanData(readArray));
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndFanOrOutputConfiguration"))
            {
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndReadBinaryInputChannelData"))
            {
                byte[] readArray = GetValueOfProperty(propertyChangedEventArgs.PropertyName);
                OnBinaryInputChannelDataUpdatedEvent(new FcaBinaryInputData(readArray));
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndReadValveChannelData"))
            {
                byte[] readArray = GetValueOfProperty(propertyChangedEventArgs.PropertyName);
                OnValveChannelDataUpdatedEvent(new FcaValveData(readArray));
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndReadOutputData"))
            {
                byte[] readArray = GetValueOfProperty(propertyChangedEventArgs.PropertyName);
                OnOutputChannelDataUpdatedEvent(new FcaOutputData(readArray));
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith(("FanStatusSwitchOrOnOff")) ||
                     propertyChangedEventArgs.PropertyName.StartsWith(("FanSpeedSwitch")))
            {
            }
            else if (propertyChangedEventArgs.PropertyName.StartsWith("SetReadIdAndReadChannelPriorities"))
            {
                byte[] readArray = GetValueOfProperty(propertyChangedEventArgs.PropertyName);
                OnChannelPrioritiesUpdatedEvent(new ChannelPriorities(readArray));
            }
        }

        #region FCA events

        public event EventHandler<EventArgs<FcaValveData>> ValveChannelDataUpdatedEvent;

        /// <summary>
        /// Each On method raises its event synchronously on the thread that raised PropertyChanged,
        /// with the decoded record wrapped in EventArgs; if there are no subscribers, the record is
        /// built and then dropped.
        /// </summary>
        protected void OnValveChannelDataUpdatedEvent(FcaValveData fcaValveData)
        {
            if (ValveChannelDataUpdatedEvent != null)
            {
                ValveChannelDataUpdatedEvent(this, new EventArgs<FcaValveData>(fcaValveData));
            }
        }

        public event EventHandler<EventArgs<FcaFanData>> FanDataEvent;

        protected void OnFanDataUpdatedEvent(FcaFanData fcafanData)
        {
            if (FanDataEvent != null)
            {
                FanDataEvent(this, new EventArgs<FcaFanData>(fcafanData));
            }
        }

        public event EventHandler<EventArgs<FcaBinaryInputData>> BinaryInputChannelDataUpdatedEvent;

        protected void OnBinaryInputChannelDataUpdatedEvent(FcaBinaryInputData fcaBinaryInputData)
        {
            if (BinaryInputChannelDataUpdatedEvent != null)
            {
                BinaryInputChannelDataUpdatedEvent(this, new EventArgs<FcaBinaryInputData>(fcaBinaryInputData));
            }
        }

        public event EventHandler<EventArgs<FcaOutputData>> OutputChannelDataUpdatedEvent;

        protected void OnOutputChannelDataUpdatedEvent(FcaOutputData fcaOutputData)
        {
            if (OutputChannelDataUpdatedEvent != null)
            {
                OutputChannelDataUpdatedEvent(this, new EventArgs<FcaOutputData>(fcaOutputData));
            }
        }

        public event EventHandler<EventArgs<ChannelPriorities>> ChannelPrioritiesUpdatedEvent;

        protected void OnChannelPrioritiesUpdatedEvent(ChannelPriorities channelPriorities)
        {
            if (ChannelPrioritiesUpdatedEvent != null)
            {
                ChannelPrioritiesUpdatedEvent(this, new EventArgs<ChannelPriorities>(channelPriorities));
            }
        }
        #endregion

        #region FCAproperties

        /// <summary>
        /// Null until RefreshFcaValvesReadCfgOverview succeeds, and it stays null if ReadConfig
        /// cannot be read or decoded.
        /// </summary>
        public FcaValvesReadCfgOverview FcaValvesReadCfgOverview { get; private set; }

        public FcaBinaryInputsReadCfgOverview FcaBinaryInputsReadCfgOverview { get; private set; }


        /// <summary>
        /// Holds the same instances as the valve entries of ChannelsConfigurations; they are
        /// assigned while that list is built.
        /// </summary>
        public IEnumerable<FcaValveDeviceChannelConfiguration> ValveChannelConfigurations { get; private set; }

        public IEnumerable<TemperatureAnalogInputChannelConfiguration> AnalogInputChannelConfigurations { get; private set; }

        public IEnumerable<FcaBinaryInputChannelConfiguration> BinaryInputChannelConfigurations { get; private set; }

        public ushort DeviceType { get; private set; }

        public Version ApplicationVersion { get; internal set; }

        public bool ChannelsBAndDAvailable { get; private set; }

        #endregion

        /// <summary>
        /// Builds one configuration per channel number. The generator turns each channel into a
        /// property name, and if the read dictionary holds that name, the value's bytes are passed
        /// to Fill; otherwise the default-constructed configuration is kept and the missing name is
        /// logged. ToArray runs this immediately, so lookups and logging happen once and later
        /// changes to the read data are not reflected.
        /// </summary>
        private IEnumerable<T> ChannelConfigurationCreator<T>(IData read, IEnumerable<byte> channels, Func<byte, string> channelConfiguartionPropertyNameGenerator)
            where T : ChannelConfiguration, new()
        {
            var readDictionary = (IDictionary<string, object>) read.Read;
            
            return channels.Select(ch =>
                {
                    var channelConfiguration = new T();
                    var channelConfigurationPropertyName = channelConfiguartionPropertyNameGenerator(ch);
                    if (readDictionary.ContainsKey(channelConfigurationPropertyName))
                    {
                        var readArray = ArrayUtils.ConvertToByteArray(readDictionary[channelConfigurationPropertyName]);
                        channelConfiguration.Fill(readArray);
                    }
                    else
                    {
                        Logger.LogError("Property {0} has not been read",new object[]{ channelConfigurationPropertyName});
                    }
                    return channelConfiguration;
                })
                .ToArray();
        }

        /// <summary>
        /// Concatenates configurations in a fixed order: valves, fan-or-output channels (as
        /// OutputChannelConfiguration), fans, binary inputs, then temperature analog inputs. The
        /// valve, binary input and analog input groups are also kept in their own typed properties,
        /// while the fan and fan-or-output groups exist only in the combined list.
        /// </summary>
        private IEnumerable<ChannelConfiguration> InitializeChannelConfigurations(IData read)
        {
            var result = new List<ChannelConfiguration>();

            result.AddRange(ValveChannelConfigurations = ChannelConfigurationCreator<FcaValveDeviceChannelConfiguration>(read,
              _fcaPropertiesNamesGenerator.ValveDeviceChannels,
              b => _fcaPropertiesNamesGenerator.CreateReadValveChannelConfigurationPropertyName(b)));

            result.AddRange(ChannelConfigurationCreator<OutputChannelConfiguration>(read,
                _fcaPropertiesNamesGenerator.FanOrOutputChannels,
                b => _fcaPropertiesNamesGenerator.CreateFanOrOutputConfigurationPropertyName(b)));

            result.AddRange(ChannelConfigurationCreator<FanChannelConfiguration>(read,
                _fcaPropertiesNamesGenerator.FanChannels,
                b => _fcaPropertiesNamesGenerator.CreateFanConfigurationPropertyName(b)));

            result.AddRange(BinaryInputChannelConfigurations = ChannelConfigurationCreator<FcaBinaryInputChannelConfiguration>(read,
                _fcaPropertiesNamesGenerator.BinaryInputChannels,
                b => _fcaPropertiesNamesGenerator.CreateBinaryInputConfigurationPropertyName(b)));

            // The analog inputs are built by InitializeChannelsConfigurations rather than
            // ChannelConfigurationCreator, and the same sequence is both stored in the property
            // and appended to the list.
            AnalogInputChannelConfigurations = InitializeChannelsConfigurations<TemperatureAnalogInputChannelConfiguration>(read);

            result.AddRange(AnalogInputChannelConfigurations);

            return result;
        }


        #region Read configs
        /// <summary>
        /// Fca and Fcs has different structure for this config. This poses a hard to rewrite code factoring so that it would work
        /// for FCA but would also work for FCS.
        /// </summary>
        private void RefreshFcaValvesReadCfgOverview()
        {
            try
            {
                // ReadConfig is read by dynamic binding, so an absent member throws here; that
                // error and any conversion or decoding error are caught below and logged with the
                // exception message, and FcaValvesReadCfgOverview keeps its previous value.
                byte[] readArray = ArrayUtils.ConvertToByteArray((Data.Read as dynamic).ReadConfig);
                FcaValvesReadCfgOverview = new FcaValvesReadCfgOverview(readArray);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, exception.Message, new object[0]);
            }
        }

        /// <summary>
        /// Fca and Fcs has different structure for this config. This poses a hard to rewrite code factoring so that it would work
        /// for FCA but would also work for FCS.
        /// </summary>
        private void RefreshFcaBinaryInputsReadCfgOverview()
        {
            try
            {
                // Follows the valve overview pattern, reading ReadCfgOverviewOfBinaryInputs; on
                // failure a fixed message is logged and FcaBinaryInputsReadCfgOverview is left
                // unchanged.
                byte[] readArray = ArrayUtils.ConvertToByteArray((Data.Read as dynamic).ReadCfgOverviewOfBinaryInputs);
                FcaBinaryInputsReadCfgOverview = new FcaBinaryInputsReadCfgOverview(readArray);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Failed to read FCA/S binary inputs read config overview", new object[0]);
            }
        }
        #endregion
    }
}
