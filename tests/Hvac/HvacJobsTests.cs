/*
 * The VCS 4x1 jobs through the program's own classes in simulation mode: connecting and reading
 * the configuration, the commands each tab sends, the monitoring reads that raise the device
 * events, and the read/write mode toggle.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Configuration;
using Extension.Hvac.Model.Configuration.Outputs;
using Extension.Hvac.Model.Enums;
using Extension.Hvac.ViewModels;
using Extension.Hvac.ViewModels.Properties;
using Extension.Vcs.Devices;
using Extension.Vcs.Extensions;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Hvac
{
    /// <summary>
    /// The fixture is built once and shared by every test here, while xUnit builds a new instance
    /// of this class for each test, so anything a test leaves on the device (running reads,
    /// attached handlers, the last frame) is still there for the next test.
    /// </summary>
    public class HvacJobsTests : IClassFixture<VcsFixture>
    {
        private readonly VcsFixture _fixture;

        /// <summary>
        /// xUnit creates the fixture once for the class and passes it in here.
        /// </summary>
        public HvacJobsTests(VcsFixture fixture)
        {
            _fixture = fixture;
            // Runs before each test, so a test that failed before its own StopMonitoring call does
            // not leave its reads cycling and raising events into the next test.
            _fixture.Device.StopMonitoring();
        }

        [Fact]
        public void ConnectingFindsTheVcsExtensionAndReadsTheConfigurationInParts()
        {
            // The fixture's extension must be the VCS 4x1 one, and exactly one of the loaded
            // extensions may report that device type.
            Assert.IsType<Vcs4x1Extension>(_fixture.Extension);
            Assert.Single(_fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == Vcs4x1Device.DeviceType);

            // The configuration read after connecting is expected to describe four channels set up
            // alike: each a controller with two temperature inputs and a window contact, and one
            // enabled valve with automatic purge.
            var channels = _fixture.Device.DeviceConfiguration.ChannelsConfigurations.ToArray();
            Assert.Equal(4, channels.Length);
            Assert.All(channels, channel =>
            {
                Assert.Equal(DeviceFunction.ControllerDevice, channel.Application.DeviceFunction);
                Assert.Equal(new[] { InputType.Temperature, InputType.Temperature, InputType.WindowContact },
                    channel.InputConfigurations.Select(i => i.InputType).ToArray());
                Assert.True(channel.ValvesConfigurations.ValvesConfigurations.Single().IsEnabled);
                // The purge list's element type is broader, so the single entry is cast to reach
                // its mode; any other element type would throw InvalidCastException and fail the
                // test.
                Assert.Equal(Purge.Auto, ((ValvePurgeConfiguration)channel.ValvesConfigurations.ValvesPurgeConfigurations.Single()).PurgeMode);
            });
            Assert.False(_fixture.Device.HasFans);
        }

        [Fact]
        public void OutputsTabValveCommandsReachTheDevice()
        {
            // LastFrame holds only the latest write, so each command is awaited before the next is
            // sent; sending all four first would leave only the purge frame to compare. In these
            // frames the channel (first argument, 2) is the fourth byte and the valve index (0) is
            // the third.
            _fixture.Device.SetValveActuatingValue(2, 0, 0x80);
            _fixture.WaitForFrame(0x00, 0x05, 0x00, 0x02, 0x00, 0x80);
            // A reset frame's second byte is its command byte plus 0x10: 0x05 becomes 0x15 here,
            // as 0x07 becomes 0x17 and 0x0B becomes 0x1B in the fan and relay test.
            _fixture.Device.ResetValve(2, 0);
            _fixture.WaitForFrame(0x00, 0x15, 0x00, 0x02, 0x00);
            // Fault reset and purge reuse the 0x05 command of the actuating value and differ only
            // by the task id in the fifth byte.
            _fixture.Device.ResetValveFault(2, 0);
            _fixture.WaitForFrame(0x00, 0x05, 0x00, 0x02, (byte)TaskId.ValveResetFault);
            _fixture.Device.TriggerValvePurge(2, 0);
            _fixture.WaitForFrame(0x00, 0x05, 0x00, 0x02, (byte)TaskId.ValvePurge);
        }

        [Fact]
        public void OutputsTabFanAndRelayCommandsReachTheDevice()
        {
            // Stage 3 is the last byte, and channel 1 is again the fourth byte.
            _fixture.Device.SetFanStage(1, 0, 3);
            _fixture.WaitForFrame(0x00, 0x07, 0x00, 0x01, 0x00, 0x03);
            _fixture.Device.ResetFanSpeed(1, 0);
            _fixture.WaitForFrame(0x00, 0x17, 0x00, 0x01, (byte)TaskId.FanSpeed);
            // For the relay, output 1 of channel 3 gives 0x01 then 0x03, and switching on adds a
            // final 0x01.
            _fixture.Device.SwitchOutput(3, 1, true);
            _fixture.WaitForFrame(0x00, 0x0B, 0x01, 0x03, 0x00, 0x01);
            _fixture.Device.ResetOutput(3, 1);
            _fixture.WaitForFrame(0x00, 0x1B, 0x01, 0x03, 0x00);
        }

        [Fact]
        public void ControllerTabOperatingModeSetpointAndComponentsReachTheDevice()
        {
            // The view model for channel 1 sends through the same device, so its commands appear
            // in the same LastFrame the direct calls fill.
            var operatingMode = new OperatingModeProperties(1, _fixture.Device);
            // The mode is passed as the command parameter, and its enum value becomes the frame's
            // last byte.
            operatingMode.SwitchOperatingMode.Execute(OperatingMode.Standby);
            _fixture.WaitForFrame(0x00, 0x08, 0x00, 0x01, (byte)TaskId.RpfSetOpMode, (byte)OperatingMode.Standby);
            operatingMode.ResetOperatingMode.Execute(null);
            _fixture.WaitForFrame(0x00, 0x18, 0x00, 0x01, (byte)TaskId.RpfSetOpMode);

            // 2150 is 0x0866 and is sent low byte first, giving 0x66 then 0x08.
            _fixture.Device.SetSetPoint(1, 2150);
            _fixture.WaitForFrame(0x00, 0x08, 0x00, 0x01, (byte)TaskId.RpfSetSetPoint, 0x66, 0x08);
            // Here only part of the frame is checked: a seven-byte frame with the 0x08 command of
            // the setpoint frames and 250 (0xFA) in the sixth byte.
            _fixture.Device.SetPComponentValue(1, 250);
            VcsFixture.WaitUntil(() => _fixture.LastFrame != null && _fixture.LastFrame.Length == 7 && _fixture.LastFrame[1] == 0x08 && _fixture.LastFrame[5] == 0xFA);
        }

        [Fact]
        public void InputsTabForceCommandsReachTheDevice()
        {
            // Input commands use nine-byte frames; the arguments (0, 2) appear as 0x02 then 0x00,
            // and on or off shows only in the last byte, 0x01 or 0x00.
            _fixture.Device.SwitchOnInput(0, 2);
            _fixture.WaitForFrame(0x00, 0x06, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01);
            _fixture.Device.SwitchOffInput(0, 2);
            _fixture.WaitForFrame(0x00, 0x06, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00);
            // The reset frame drops the value bytes and keeps the 0x10 offset: 0x06 becomes 0x16.
            _fixture.Device.ResetInput(0, 2);
            _fixture.WaitForFrame(0x00, 0x16, 0x02, 0x00, 0x00);
        }

        [Fact]
        public void PumpCommandsReachTheDevice()
        {
            // Pump 1 of channel 0 gives 0x01 then 0x00, switching on adds a final 0x01, and the
            // reset command is 0x0C plus 0x10, that is 0x1C.
            _fixture.Device.SwitchPump(0, 1, true);
            _fixture.WaitForFrame(0x00, 0x0C, 0x01, 0x00, 0x00, 0x01);
            _fixture.Device.ResetPump(0, 1);
            _fixture.WaitForFrame(0x00, 0x1C, 0x01, 0x00, 0x00);
        }

        [Fact]
        public void MonitoringReadsRaiseTheDeviceEventsTheTabsShow()
        {
            var valves = new List<ValveStatus>();
            var rtc = new List<RtcSetpointAndModeInfo>();
            // Channel 3, input 0 matches the StartMonitoringInput call below, and the wait treats
            // a Temperature of 0 as no reading yet.
            var flowTemperature = new FlowTemperatureViewModel(_fixture.Device, 3, 0, "Flow temperature");
            _fixture.Device.ValveStatusReceived += (s, e) => valves.Add(e);
            _fixture.Device.RtcSetpointAndModeInfoReceived += (s, e) => rtc.Add(e);

            _fixture.Device.StartMonitoringValve(3, 0);
            _fixture.Device.StartMonitoringRtcSetPointAndMode(3);
            _fixture.Device.StartMonitoringInput(3, 0);
            // At least two valve statuses and one RTC reply are needed; WaitUntil throws a
            // TimeoutException after ten seconds if they never arrive.
            VcsFixture.WaitUntil(() => valves.Count > 1 && rtc.Count > 0 && flowTemperature.Temperature != 0);
            // The reads are stopped before the values are checked.
            _fixture.Device.StopMonitoring();

            Assert.Equal(0x40, valves.Last().ActuatingValue);
            Assert.Equal(HeatingOrCoolingMode.Heating, _fixture.Device.CurrentMode);
            // Compared to one decimal place.
            Assert.Equal(21.5, flowTemperature.Temperature, 1);
        }

        [Fact]
        public void StatusTabReadsRaiseTheCyclicalMonitoringAndActuatingValuesEvents()
        {
            var cyclical = new List<CyclicalMonitoringState>();
            var actuating = new List<ActuatingValues>();
            _fixture.Device.CyclicalMonitoringStateReceived += (s, e) => cyclical.Add(e);
            _fixture.Device.ActuatingValuesReceived += (s, e) => actuating.Add(e);

            _fixture.Device.StartMonitoringCyclialMonitoringStatus(2);
            _fixture.Device.StartMonitoringActuatingValues(2, 0);
            // Both events must have fired at least once, and the checks use the latest of each.
            VcsFixture.WaitUntil(() => cyclical.Count > 0 && actuating.Count > 0);
            _fixture.Device.StopMonitoring();

            // The status read for channel 2 reports that channel back, and the rendered heating
            // basic stage value is expected as a percent string.
            Assert.Equal(2, cyclical.Last().Channel);
            Assert.False(cyclical.Last().WindowContact);
            Assert.Equal("25%", actuating.Last().ActuatingValueHeatingBasicStageRendered);
            Assert.False(actuating.Last().WindowOpen);
        }

        [Fact]
        public void ControllerTabReadsRaiseTheComponentsAndOverwrittenValuesEvents()
        {
            var components = new List<ControllerComponents>();
            var overwritten = new List<ControllerOverwrittenValues>();
            _fixture.Device.ControllerComponentsValuesReceived += (s, e) => components.Add(e);
            _fixture.Device.ControllerOverwrittenValuesReceived += (s, e) => overwritten.Add(e);

            // Three reads for channel 1. Control values and overwritten values raise events, but
            // no handler is attached for the setpoints read, so it is awaited through the device
            // configuration.
            _fixture.Device.StartMonitoringControlValues(1);
            _fixture.Device.StartMonitoringSepointsConfiguration(1);
            _fixture.Device.StartMonitoringControllerOverwrittenValues(1);
            // A nonzero cooling SetPointProtection is taken as the sign that the setpoints
            // configuration read has come back.
            VcsFixture.WaitUntil(() => components.Count > 0 && overwritten.Count > 0
                && _fixture.Device.DeviceConfiguration.CoolingSetPointsConfiguration.SetPointProtection != 0);
            _fixture.Device.StopMonitoring();

            // Compared to two decimal places; the heating comfort setpoint checked below comes
            // from the setpoints read awaited above.
            Assert.Equal(2.0, components.Last().PComponentHeating, 2);
            Assert.Equal(150, components.Last().IComponentHeating);
            Assert.Equal(21.0, _fixture.Device.DeviceConfiguration.HeatingSetPointsConfiguration.SetPointComfort, 2);
            Assert.Equal(1, overwritten.Last().Channel);
            Assert.False(overwritten.Last().SetPointOverwritten);
        }

        [Fact]
        public void SwitchingToReadWriteModeDisablesTheTabs()
        {
            // A private aggregator and view model keep this test apart from the device and the
            // fixture; nothing here communicates.
            var eventAggregator = new EventAggregator();
            var viewModel = new TabsViewModel(eventAggregator);

            // Publishing true (read/write mode) must disable every tab, and false must enable them
            // again; the switching lives in the base classes, and the test only publishes.
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(true);
            Assert.All(viewModel.ExtensionTabsViewModels, t => Assert.False(t.IsEnabled));
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Publish(false);
            Assert.All(viewModel.ExtensionTabsViewModels, t => Assert.True(t.IsEnabled));
        }

        /// <summary>
        /// A minimal concrete view model: the base constructor takes the aggregator, and two tabs
        /// make Assert.All check more than one item.
        /// </summary>
        private class TabsViewModel : XcsViewModelBase
        {
            public TabsViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
            {
                ExtensionTabsViewModels = new List<TabItemViewModelBase> { new Tab(), new Tab() };
            }
        }

        /// <summary>
        /// An empty tab type, so the base tab class can be instantiated with no content of its own.
        /// </summary>
        private class Tab : TabItemViewModelBase
        {
        }
    }
}
