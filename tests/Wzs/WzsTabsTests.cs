using System;
using System.Collections.Generic;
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
using Tests.Core;
using Xunit;

namespace Tests.Wzs
{
    /// <summary>
    /// The weather station's tabs read the model the extension view model is built on, resolved
    /// from the extension's scope after connecting, with the properties filter the view model
    /// gets set as entering the tab sets it; the tabs themselves hold WPF types, so the channel
    /// tabs are chosen through the extension view model where WPF is.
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
        /// Choosing each channel tab in turn as the tab strip does (it binds the extension view
        /// model's Channel; the view model as Load resolves it): its help page is shown, only its
        /// channel's reads pass the properties filter, and it shows its input's value
        /// (ApplyChannelData: decoded by the input's data type, then scaled). The tabs hold
        /// Visibility, so this needs WPF.
        /// </summary>
        [WindowsPresentationFact]
        public void ChoosingAChannelTab_ShowsItsHelpAndItsInputsCyclicValue()
        {
            var shown = new Dictionary<byte, Tuple<string, double>>
            {
                { WzsExtensionViewModel.TemperatureChannel, Tuple.Create("WzsHelpTemperature", 21.5) },
                { WzsExtensionViewModel.WindSpeedChannel, Tuple.Create("WzsHelpWindSpeed", 4.5) },
                { WzsExtensionViewModel.RainChannel, Tuple.Create("WzsHelpRain", 1.0) },
                { WzsExtensionViewModel.Pt1000Channel, Tuple.Create("WzsHelpPT1000", 18.25) }
            };
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                var view = wzs.Scope.Resolve<WzsExtensionViewModel>();
                var reads = new List<byte>();
                wzs.Scope.Resolve<IWzsModel>().ChannelDataUpdatedEvent += (sender, e) => { lock (reads) reads.Add(e.Data.Channel); };

                foreach (var tab in view.ChannelsViewModels)
                {
                    lock (reads) reads.Clear();
                    view.Channel = view.ExtensionTabsViewModels.IndexOf(tab);

                    Assert.EndsWith(shown[tab.ChannelNumber].Item1 + "_en-US.html", wzs.Program.Host.Shown.LocalPath);
                    // Narrowed: after the connection's one-time reads and the cycle in progress, only its channel is read.
                    WaitUntil(() => { lock (reads) return reads.Count >= 3 && reads.Skip(reads.Count - 3).All(channel => channel == tab.ChannelNumber); });
                    Assert.Equal(shown[tab.ChannelNumber].Item2, Convert.ToDouble(tab.RealValue));
                }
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
