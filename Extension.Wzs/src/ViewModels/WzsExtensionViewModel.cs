/*
 * Builds the weather station's tab set: the general tab (time, GPS position, sensor), the value
 * memories, one tab per sensor channel (temperature, wind speed, rain, PT1000) and the firmware
 * tab. Channel data from the model goes to the channel tabs, logger configuration and data to the
 * value-memory tab. The first tab starts selected; choosing a tab tied to channels (a channel tab,
 * the firmware tab) lets only those channels' reads through the properties filter.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Services;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.Localization;
using lanleLor.Wzs.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wzs.ViewModels
{
    /// <summary>
    /// Owns every tab of the weather station and passes the model's channel and logger events on to
    /// them until it is disposed.
    /// </summary>
    public class WzsExtensionViewModel : ExtensionViewModelBase
    {
        /// <summary>
        /// The inputs as the channel information (wind speed 7) and the value memories' sources
        /// (temperature 5, wind speed 7, PT1000 8) number them.
        /// </summary>
        public const byte TemperatureChannel = 5;
        public const byte WindSpeedChannel = 7;
        public const byte RainChannel = 4;
        public const byte Pt1000Channel = 8;

        private readonly IWzsModel _model;
        /// <summary>
        /// Kept so that the Channel setter can narrow the channel reads whenever a tab tied to
        /// channels is chosen.
        /// </summary>
        private readonly IWzsPropertiesFilter _propertiesFilter;

        public WzsExtensionViewModel(IWzsModel model, IWzsPropertiesFilter propertiesFilter, IConversionService conversionService,
            IWzsScallingService scallingService, IAnalogDeviceValueSetter valueSetter, IThresholdValueSetter thresholdValueSetter,
            IFirmwareProvider firmwareProvider, IFirmwareUpdateProgressLogger progressLogger, IChannelsListController channelsListController,
            IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer)
        {
            _model = model;
            _propertiesFilter = propertiesFilter;
            // One pack of conversion, scaling, threshold and value-setting services is shared by
            // the temperature, wind speed and PT1000 tabs; the rain tab takes only the value
            // setter.
            var servicesPack = new ServicesPack(conversionService, scallingService, thresholdValueSetter, valueSetter);
            var analogStrings = AnalogDevice.Localization.LocalizableStrings.Messages;

            General = new WzsGeneralViewModel(model, propertiesFilter, conversionService, helpDisplayer)
            {
                Caption = AnalogDevice.Localization.LocalizableStrings.Messages["General"].ToString()
            };
            MemoryValues = new MemoryValueTabViewModel(model, propertiesFilter, scallingService, helpDisplayer);
            // Each channel tab's first argument is its channel from the constants above;
            // ModelChannelDataUpdated later routes model data by the tab's ChannelNumber.
            ChannelsViewModels = new List<ChannelViewModelBase>
            {
                new TemperatureViewModel(TemperatureChannel, LocalizableStrings.Messages["Temperature"].ToString(), LocalizableStrings.Messages["Value"].ToString(), analogStrings["LowerLimit"].ToString(),
                    analogStrings["LowerLimitFallsBelow"].ToString(), analogStrings["UpperLimit"].ToString(), analogStrings["UpperLimitExceeds"].ToString(), model, servicesPack, helpDisplayer),
                new WindSpeedSensorViewModel(WindSpeedChannel, LocalizableStrings.Messages["WindSpeedSensor"].ToString(), LocalizableStrings.Messages["Value"].ToString(), analogStrings["LowerLimit"].ToString(),
                    analogStrings["LowerLimitFallsBelow"].ToString(), analogStrings["UpperLimit"].ToString(), analogStrings["UpperLimitExceeds"].ToString(), model, servicesPack, helpDisplayer),
                new RainViewModel(RainChannel, valueSetter, model, helpDisplayer) { Caption = LocalizableStrings.Messages["Rain"].ToString() },
                new PT1000ViewModel(Pt1000Channel, LocalizableStrings.Messages["Pt1000"].ToString(), servicesPack, model, helpDisplayer)
            };
            Firmware = new FirmwareViewModelSelector(model, firmwareProvider, progressLogger, channelsListController, eventAggregator, helpDisplayer);

            // The order matters because the Channel setter uses its value as an index into this
            // list: General 0, MemoryValues 1, temperature 2, wind speed 3, rain 4, PT1000 5,
            // Firmware 6.
            ExtensionTabsViewModels = new List<TabItemViewModelBase> { General, MemoryValues };
            ExtensionTabsViewModels.AddRange(ChannelsViewModels);
            ExtensionTabsViewModels.Add(Firmware);
            // This is set directly, not through Channel, so SelectedChannel is not set here and
            // the properties filter is not narrowed at start-up.
            CurrentViewModel = ExtensionTabsViewModels[0];

            // These are subscribed last, so the handlers only run once ChannelsViewModels and
            // MemoryValues exist; Dispose removes the same three handlers.
            _model.ChannelDataUpdatedEvent += ModelChannelDataUpdated;
            _model.LoggerConfigurationEvent += ModelLoggerConfigurationUpdated;
            _model.LoggerDataEvent += ModelLoggerDataUpdated;
        }

        public WzsGeneralViewModel General { get; }

        public MemoryValueTabViewModel MemoryValues { get; }

        public List<ChannelViewModelBase> ChannelsViewModels { get; }

        public FirmwareViewModelSelector Firmware { get; }

        /// <summary>
        /// Channel is a tab index, not a sensor channel number: setting 2 shows the temperature tab
        /// (sensor channel 5) and lets only its channels' reads through. A value outside 0 to 6
        /// makes the list indexer throw, but only after SelectedChannel has already taken the new
        /// value.
        /// </summary>
        public override int Channel
        {
            get { return SelectedChannel; }
            set
            {
                SelectedChannel = value;
                CurrentViewModel = ExtensionTabsViewModels[value];
                // A tab that is not tied to channels leaves the filter as the last channel-related
                // tab set it.
                if (CurrentViewModel is IChannelAssociatedElement channelTab)
                    _propertiesFilter.ActivateReadChannelRelatedProperties(channelTab.GetAssociatedAnalogInputChannels());
                OnPropertyChanged(nameof(Channel));
            }
        }

        private void ModelChannelDataUpdated(object sender, EventArgs<ChannelData> e)
        {
            // Every tab whose ChannelNumber equals the data's channel gets the data; data whose
            // channel matches no tab is dropped.
            foreach (var channelViewModel in ChannelsViewModels.Where(vm => vm.ChannelNumber == e.Data.Channel))
                channelViewModel.ApplyChannelData(e.Data);
        }

        /// <summary>
        /// Both logger events go only to the value-memory tab.
        /// </summary>
        private void ModelLoggerConfigurationUpdated(object sender, EventArgs<LoggerConfiguration> e)
        {
            MemoryValues.ApplyLoggerConfiguration(e.Data);
        }

        private void ModelLoggerDataUpdated(object sender, EventArgs<LoggerData> e)
        {
            MemoryValues.ApplyLoggerData(e.Data);
        }

        public override void Dispose()
        {
            // Unsubscribing first stops the model from calling into tabs that are about to be
            // disposed, and from keeping this view model alive.
            _model.ChannelDataUpdatedEvent -= ModelChannelDataUpdated;
            _model.LoggerConfigurationEvent -= ModelLoggerConfigurationUpdated;
            _model.LoggerDataEvent -= ModelLoggerDataUpdated;
            // Every tab, including General, MemoryValues and Firmware, is disposed through the
            // list.
            ExtensionTabsViewModels.ForEach(tab => tab.Dispose());
        }
    }
}
