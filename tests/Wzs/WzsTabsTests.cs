using System;
using System.Linq;
using System.Threading;
using Autofac;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.Interfaces;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.ViewModels;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Wzs
{
    /// <summary>
    /// The weather station's tabs read the model the extension view model is built on, resolved
    /// from the extension's scope after connecting, with the properties filter the view model
    /// gets set as entering the tab sets it; the tabs themselves hold WPF types.
    /// </summary>
    public class WzsTabsTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now + Wait;
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "The cyclic reads did not get there in time.");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void GeneralTab_ShowsTheStationsPositionTimeAndSensor()
        {
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                var model = wzs.Scope.Resolve<IWzsModel>();

                WaitUntil(() => model.RdGeoPosition != null && model.RdDateTime != null && model.RdDevData != null);

                Assert.Equal(AnalogGPSDataQuality.GPS3D, model.RdGeoPosition.GPSDataQuality);
                Assert.Equal(AnalogDetectedSensorType.ADST_WESA, model.RdGeoPosition.DetectedSensorType);
                Assert.Equal("12° 20' E", model.ConversionService.RenderLongitude(model.RdGeoPosition.Longitude));
                Assert.Equal("47° 30' N", model.ConversionService.RenderLatitude(model.RdGeoPosition.Latitude));
                Assert.Equal(312, model.RdGeoPosition.HeightAboveSeaLevel);
                Assert.Equal("18.12.2026 12:30:00", model.RdDateTime.Date + " " + model.RdDateTime.Time);
                Assert.Equal(AnalogError.FALSE, model.RdDateTime.NoTimeSignal);
                Assert.Equal(AnalogDetectedSensorType.ADST_WESA, model.ReadDateTimeConf.SensorType);
                Assert.Equal(TimeFormat.MEZ_MESZ, model.ReadDateTimeConf.TimeFormat);
                Assert.Equal(new[] { 1, 0 }, new[] { model.ReadDateTimeConf.UTCOffsetHours, model.ReadDateTimeConf.UTCOffsetMinutes });
                Assert.Equal(AnalogError.FALSE, model.RdDevData.ExtSensorCommunicationFail);
            }
        }

        [Fact]
        public void MemoryValuesTab_GetsTheMemoriesConfigurationAndStoredValues()
        {
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                var model = wzs.Scope.Resolve<IWzsModel>();
                // What MemoryValueTabViewModel.OnEnter does.
                wzs.Scope.Resolve<IWzsPropertiesFilter>().ActivateLoggerProperties();
                LoggerConfiguration configuration = null;
                LoggerData storedValue = null;
                model.LoggerConfigurationEvent += (sender, e) => { if (e.Data.InstanceNumber == 0) configuration = e.Data; };
                model.LoggerDataEvent += (sender, e) => { if (e.Data.LoggerInstance == 0 && e.Data.ItemIndex == 0) storedValue = e.Data; };

                WaitUntil(() => configuration != null && storedValue != null);

                Assert.Equal(AnalogInstanceUse.InUse, configuration.InUse);
                // Value memory 1 keeps the channel the temperature tab shows (RenderSource: 5, temperature).
                Assert.Equal(WzsExtensionViewModel.TemperatureChannel, configuration.SampleChannel);
                Assert.Equal(10, configuration.StoreCycle);
                Assert.True(storedValue.ItemValid);
                Assert.Equal(21, storedValue.Value);
                Assert.Equal(new[] { 1, 12, 30 }, new int[] { storedValue.DayOfWeek, storedValue.Hours, storedValue.Minutes });
            }
        }

        /// <summary>
        /// Entering a channel tab lets the reads of its channels through the filter (the extension
        /// view model passes the tab's GetAssociatedAnalogInputChannels, its own channel); what the
        /// tab shows of its input's data (ChannelViewModelBase.ApplyChannelData): the value decoded
        /// by the input's data type, then scaled.
        /// </summary>
        [Theory]
        [InlineData(WzsExtensionViewModel.TemperatureChannel, 21.5)]
        [InlineData(WzsExtensionViewModel.WindSpeedChannel, 4.5)]
        [InlineData(WzsExtensionViewModel.RainChannel, 1.0)]
        [InlineData(WzsExtensionViewModel.Pt1000Channel, 18.25)]
        public void ChannelTab_ShowsItsInputsCyclicValue(byte channel, double value)
        {
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                var model = wzs.Scope.Resolve<IWzsModel>();
                ChannelData channelData = null;
                var reads = 0;
                model.ChannelDataUpdatedEvent += (sender, e) => { if (e.Data.Channel == channel) { channelData = e.Data; reads++; } };
                wzs.Scope.Resolve<IWzsPropertiesFilter>().ActivateReadChannelRelatedProperties(new[] { channel });

                // At most one read comes from the cycle that began before the filter was set.
                WaitUntil(() => reads >= 2);

                var configuration = model.ChannelsConfigurations.ElementAt(channel);
                Assert.Equal(AnalogNoYes.Yes, configuration.ChannelInUse);
                var rawValue = model.ConversionService.ConvertBytesToValue(channelData.ObjectValue, configuration.ObjectDataType);
                Assert.Equal(value, Convert.ToDouble(model.ScallingService.ScaleChannelValue(channel, rawValue, configuration)));
            }
        }

        [Fact]
        public void FirmwareTab_OfAnotherSensorThanWesa_ShowsTheNotSupportedView()
        {
            using (var wzs = new SimulatedWzs())
            {
                // A WES/A 1.1 sensor: sensor type 0 in the time and sensor configuration.
                var configuration = wzs.Extension.DeviceInfo.Properties.Single(property => property.Name == "ReadDateTimeConfig");
                wzs.Extension.SimulatedDevice.Write(configuration, 0, new byte[] { 0, 0, 3, 1, 3, 1, 0 });
                wzs.Connect();
                var model = wzs.Scope.Resolve<IWzsModel>();

                var firmware = new FirmwareViewModelSelector(model, wzs.Scope.Resolve<IFirmwareProvider>(), wzs.Scope.Resolve<IFirmwareUpdateProgressLogger>(),
                    wzs.Scope.Resolve<IChannelsListController>(), wzs.Scope.Resolve<IEventAggregator>(), null);

                var notSupported = Assert.IsType<FirmwareUpdateNotSupportedViewModel>(firmware.FirmwareViewModel);
                Assert.Equal("1.0", notSupported.FirmwareVersion);
            }
        }
    }
}
