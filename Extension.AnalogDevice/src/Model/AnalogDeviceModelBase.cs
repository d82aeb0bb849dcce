/*
 * A generic base for analog device models that keeps parsed views of a shared read cache
 * (CommonData) and turns its property-change notifications into typed events. The constructor
 * creates the descriptor and the names generator, subscribes to ReadPropertyChanged, parses the
 * logic configurations and tries to load the configuration overview. Dispose must be called to
 * remove that subscription. OnDataChanged sorts incoming names: threshold, channel, calculation
 * and logic readings become events, while ReadConfig and RdDateTime replace notifying properties.
 * Derived classes parse channel and calculation configurations on demand through the protected
 * initializers. RefreshProperty replays the same sorting for values already in the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice.Model
{
    /// <summary>
    /// The descriptor type needs a parameterless constructor because the constructor creates it
    /// with new(). The same type parameterizes the names generator, so cache keys and descriptor
    /// match.
    /// </summary>
    public abstract class AnalogDeviceModelBase<TAnalogDeviceDescriptor> : NotifyPropertyChanged, IAnalogDeviceModel where TAnalogDeviceDescriptor : IAnalogDeviceDescriptor, new()
    {
        public IAnalogDeviceDescriptor DeviceDescriptor { get; protected set; }
        public event EventHandler<EventArgs<ChannelData>> ChannelDataUpdatedEvent;
        public event EventHandler<EventArgs<ThresholdData>> ThresholdDataUpdatedEvent;
        public event EventHandler<EventArgs<CalculationData>> CalculationDataEvent;
        public event EventHandler<EventArgs<LogicData>> LogicDataEvent;
        public int NumberOfInputChannels { get; protected set; }
        public int NumberOfThresholdsPerChannel { get; protected set; }
        public int NumberOfLoggerInstances { get; protected set; }
        public CommonData Data { get; private set; }
        private IReadConfigOverview _readConfigOverview;
        public IReadConfigOverview ReadConfigOverview { get { return _readConfigOverview; } set { _readConfigOverview = value; OnPropertyChanged(() => ReadConfigOverview); } }
        private RdDateTime _rdDateTime;
        public RdDateTime RdDateTime { get { return _rdDateTime; } set { _rdDateTime = value; OnPropertyChanged(() => RdDateTime); } }
        public IEnumerable<ChannelConfiguration> ChannelsConfigurations { get; protected set; }
        public IEnumerable<CalculationConfiguration> CalculationConfigurations { get; protected set; }
        public IEnumerable<LogicConfiguration> LogicConfigurations { get; protected set; }
        public IConversionService ConversionService { get; }
        public IChannelInformation ChannelInformation { get; protected set; }
        public IScallingService ScallingService { get; protected set; }

        /// <summary>
        /// Every cache lookup below builds its key through this generator, so its channel and
        /// instance lists decide how many configurations are parsed.
        /// </summary>
        protected readonly AnalogDevicePropertiesNamesGenerator<TAnalogDeviceDescriptor> AnalogDevicePropertiesNamesGenerator;
        protected readonly ICommunicationService CommunicationService;
        protected Logger Logger = Logger.GetLogger();

        protected AnalogDeviceModelBase(CommonData commonData, IConversionService conversionService, ICommunicationService communicationService)
        {
            DeviceDescriptor = new TAnalogDeviceDescriptor();
            CommunicationService = communicationService;
            Data = commonData;
            ConversionService = conversionService;

            AnalogDevicePropertiesNamesGenerator = new AnalogDevicePropertiesNamesGenerator<TAnalogDeviceDescriptor>();

            // The handler is attached before any parsing, so changes raised while the logic and
            // config data are read here are already dispatched.
            commonData.ReadPropertyChanged += OnDataChanged;
            // This indexes the cache directly for every logic instance, so the cache must already
            // hold all those keys when the model is built.
            LogicConfigurations = InitializeLogicConfigurations();
            // Unlike the logic data, a missing ReadConfig entry is tolerated here, and
            // ReadConfigOverview stays null until a "ReadConfig" change arrives.
            RefreshDataConfig();
        }

        /// <summary>
        /// Takes the read source as a parameter and views it as a string-keyed dictionary. For each
        /// analog input channel it creates a T, fills it from that channel's raw bytes and then
        /// overlays thresholds 0 and 1. ToList runs the lambdas once, so the result is a snapshot
        /// that later cache changes do not alter.
        /// </summary>
        protected IEnumerable<T> InitializeChannelsConfigurations<T>(IData read) where T : ChannelConfiguration, new()
        {
            var readDictionary = (IDictionary<string, object>)read.Read;
            Func<byte, string> propertyNameCreator = channelIndex => { return AnalogDevicePropertiesNamesGenerator.CreateReadInputChannelConfigurationPropertyName(channelIndex); };
            Func<byte, byte[]> rawDataProvider = channelIndex =>
            {
                // A missing channel key throws from the indexer, so every channel entry is a
                // precondition. Threshold entries, by contrast, are checked below.
                return ArrayUtils.ConvertToByteArray(readDictionary[propertyNameCreator(channelIndex)]);
            };
            Func<byte, T> inputChannelDataConstructor = channelIndex =>
           {
               var channelConfiguration = Activator.CreateInstance<T>();
               channelConfiguration.Fill(rawDataProvider(channelIndex));
               // Only threshold indexes 0 and 1 are looked up, whatever
               // NumberOfThresholdsPerChannel holds.
               var propertyName = AnalogDevicePropertiesNamesGenerator.CreateReadThresholdConfigurationPropertyName(channelIndex, 0);
               var propertyName2 = AnalogDevicePropertiesNamesGenerator.CreateReadThresholdConfigurationPropertyName(channelIndex, 1);
               // When a threshold entry is absent, the slot keeps whatever Fill or the constructor
               // of T put there.
               if (readDictionary.ContainsKey(propertyName))
               {
                   channelConfiguration.ThresholdConfigurations[0] = new ThresholdConfiguration(ArrayUtils.ConvertToByteArray(readDictionary[propertyName]));
               }
               if (readDictionary.ContainsKey(propertyName2))
               {
                   channelConfiguration.ThresholdConfigurations[1] = new ThresholdConfiguration(ArrayUtils.ConvertToByteArray(readDictionary[propertyName2]));
               }
               return channelConfiguration;
           };
            return AnalogDevicePropertiesNamesGenerator.AnalogInputChannels.Select(inputChannelDataConstructor).ToList();
        }

        /// <summary>
        /// Produces one calculation configuration per analog input channel, in channel order, from
        /// the shared cache. ToArray makes it a snapshot, and a missing key throws.
        /// </summary>
        protected IEnumerable<CalculationConfiguration> InitializeCalulcationConfigurations()
        {
            IDictionary<string, object> readDictionary = Data.ReadAsDictionary;
            Func<byte, string> propertyNameCreator = channelIndex => { return AnalogDevicePropertiesNamesGenerator.CreateReadCalculationConfigurationPropertyName(channelIndex); };
            Func<byte, byte[]> rawDataProvider = channelIndex => { return ArrayUtils.ConvertToByteArray(readDictionary[propertyNameCreator(channelIndex)]); };
            return AnalogDevicePropertiesNamesGenerator.AnalogInputChannels.Select(channel => new CalculationConfiguration(rawDataProvider(channel))).ToArray();
        }
        /// <summary>
        /// Iterates LogicInstances rather than the input channels. The lambda parameter named
        /// channelIndex therefore receives a logic instance index.
        /// </summary>
        public IEnumerable<LogicConfiguration> InitializeLogicConfigurations()
        {
            var readDictionary = Data.ReadAsDictionary;
            Func<byte, string> propertyNameCreator = channelIndex => { return AnalogDevicePropertiesNamesGenerator.CreateReadLogicConfigurationPropertyName(channelIndex); };
            Func<byte, byte[]> rawDataProvider = channelIndex => { return ArrayUtils.ConvertToByteArray(readDictionary[propertyNameCreator(channelIndex)]); };
            return AnalogDevicePropertiesNamesGenerator.LogicInstances.Select(channel => new LogicConfiguration(rawDataProvider(channel))).ToArray();
        }
        /// <summary>
        /// Names are matched by prefix for per-reading data and exactly for ReadConfig and
        /// RdDateTime. Each branch returns, so at most one branch handles a name. Names matching
        /// none of them are ignored.
        /// </summary>
        private void OnDataChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var readDictionary = (IDictionary<string, object>)Data.ReadAsDictionary;
            var propertyName = propertyChangedEventArgs.PropertyName;
            if (propertyName.StartsWith("SetReadIdAndReadThresholdData"))
            {
                // The indexer requires the key to exist. A null value means nothing was read, so
                // no event is raised.
                if (readDictionary[propertyName] == null)
                {
                    return;
                }
                var thesholdData = ArrayUtils.ConvertToByteArray(readDictionary[propertyName]);
                OnThresholdDataUpdate(new ThresholdData(thesholdData));
                return;
            }
            if (propertyName.StartsWith("SetReadIdAndReadChannelData"))
            {
                if (readDictionary[propertyName] == null)
                {
                    return;
                }
                var channelData = ArrayUtils.ConvertToByteArray(readDictionary[propertyName]);
                // Routed through the virtual byte overload, so a derived model can parse the raw
                // bytes differently before the event is raised.
                OnChannelDataUpdate(channelData);
                return;
            }
            if (propertyName == "ReadConfig")
            {
                RefreshDataConfig();
                return;
            }
            if (propertyName.StartsWith("SetReadIdAndReadCalculationData"))
            {
                RefreshCalculationData(propertyName);
                return;
            }
            if (propertyName.StartsWith("SetReadIdAndReadLogicData"))
            {
                RefreshLogicData(propertyName);
                return;
            }
            if (propertyName == "RdDateTime")
            {
                RefreshRdDateTime();
            }
        }
        /// <summary>
        /// Wraps the bytes in the default ChannelData and forwards to the overload that raises the
        /// event.
        /// </summary>
        protected virtual void OnChannelDataUpdate(byte[] channelDataRawBytes)
        {
            OnChannelDataUpdate(new ChannelData(channelDataRawBytes));
        }
        protected virtual void OnChannelDataUpdate(ChannelData channelData)
        {
            // With no subscribers, the parsed data is simply dropped.
            if (ChannelDataUpdatedEvent != null)
            {
                ChannelDataUpdatedEvent(this, new EventArgs<ChannelData>(channelData));
            }
        }
        protected void OnThresholdDataUpdate(ThresholdData thresholdData)
        {
            if (ThresholdDataUpdatedEvent != null)
            {
                ThresholdDataUpdatedEvent(this, new EventArgs<ThresholdData>(thresholdData));
            }
        }
        protected void RefreshDataConfig()
        {
            // The ContainsKey check keeps construction from failing before any configuration has
            // been read. The value itself is then fetched through the dynamic Read view.
            if (((IDictionary<string, object>)Data.ReadAsDictionary).ContainsKey("ReadConfig"))
            {
                byte[] readConfigOverview = ArrayUtils.ConvertToByteArray(Data.Read.ReadConfig);
                ReadConfigOverview = new ReadConfigOverview(readConfigOverview);
            }
        }
        protected void RefreshRdDateTime()
        {
            // A null entry leaves the previous RdDateTime in place and raises no property change.
            if (Data.Read.RdDateTime == null)
            {
                return;
            }
            byte[] rdDateTimeBytes = ArrayUtils.ConvertToByteArray(Data.Read.RdDateTime);
            // The LINQ ToArray call passes a copy, so the parsed object never shares the converted
            // array.
            RdDateTime = new RdDateTime(rdDateTimeBytes.ToArray());
        }
        private void RefreshCalculationData(string propertyName)
        {
            // Looks up the exact name that was raised, so each suffixed entry is parsed on its
            // own. A null value raises no event.
            var propertyValue = Data.ReadAsDictionary[propertyName];
            if (propertyValue == null)
            {
                return;
            }
            var calculationData = new CalculationData(ArrayUtils.ConvertToByteArray(propertyValue));
            if (CalculationDataEvent != null)
            {
                CalculationDataEvent(this, new EventArgs<CalculationData>(calculationData));
            }
        }
        private void RefreshLogicData(string propertyName)
        {
            // Same pattern as the calculation refresh: exact-name lookup, null skipped, then a
            // LogicData event per reading.
            var propertyValue = Data.ReadAsDictionary[propertyName];
            if (propertyValue == null)
            {
                return;
            }
            var logicData = new LogicData(ArrayUtils.ConvertToByteArray(propertyValue));
            if (LogicDataEvent != null)
            {
                LogicDataEvent(this, new EventArgs<LogicData>(logicData));
            }
        }
        public virtual void Dispose()
        {
            // Without this, CommonData keeps a reference to the model and keeps calling the
            // handler after it is discarded.
            Data.ReadPropertyChanged -= OnDataChanged;
        }

        /// <summary>
        /// Replays the dispatch with the model as sender. This covers values that reached the cache
        /// before anyone subscribed, and follows the same null and key rules as a real
        /// notification.
        /// </summary>
        public void RefreshProperty(string propertyName)
        {
            OnDataChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public void RefreshProperty(IEnumerable<string> propertyNames)
        {
            // Names are handled in the order given, so each event is raised in that sequence.
            foreach (var propertyName in propertyNames)
            {
                OnDataChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
