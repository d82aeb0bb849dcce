/*
 * The LR/S light controller jobs through the extension as the program finds and connects it in
 * simulation mode: the initial reads, the light-controller page's commands per output, the light
 * calibration and the status and sensor reads.
 */
using System;
using System.Linq;
using Extension.LightDevices.Events;
using Extension.LightDevices.Model;
using lanleLor.Talmevio.Events;
using Xunit;

namespace Tests.Talmevio
{
    /// <summary>
    /// Each test connects its own simulated LR/S through LrsFixture and disposes it at the end.
    /// Results are checked only after WaitUntil sees them, because a write reaches the simulated
    /// device only once the communication controller has run it. Written returns null for a
    /// property nothing has written yet, so "not null" is the sign that a write has arrived.
    /// </summary>
    public class LrsJobsTests
    {
        /// <summary>
        /// The two device types differ in their number of outputs: 0xA049 has 2 and 0xA050 has 4.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA049, 2)]
        [InlineData((ushort)0xA050, 4)]
        public void EachDeviceType_HasOneExtension_WhoseSimulatedDeviceAnswersTheInitialReads(ushort deviceType, int outputs)
        {
            using (var fixture = new LrsFixture(deviceType))
            {
                // Exactly one loaded extension may claim the device type, or the connection would
                // be ambiguous.
                Assert.Single(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == deviceType);
                Assert.Equal("Extension.Talmevio", fixture.Extension.GetType().Assembly.GetName().Name);
                // Application version 1.1 is accepted and 1.0 is rejected.
                Assert.True(fixture.Extension.CheckApplicationVersion("1.1", out _));
                Assert.False(fixture.Extension.CheckApplicationVersion("1.0", out _));

                // The output count comes from the after-connect reads that the fixture's connect
                // has already run.
                Assert.Equal(outputs, fixture.Device.NumberOfOutputs);
                // After those reads, every output reports the light-control function.
                Assert.All(fixture.Device.Outputs, o => Assert.Equal(ControlFunction.CntrlFunction, o.ControlFunction));
                // a dimmer-only output has no function the device could switch: its page hides the function row
                Assert.Throws<InvalidOperationException>(() => fixture.Device.ActivateFunction(ControlFunction.JustDimmer, 0));
            }
        }

        /// <summary>
        /// Uses the four-output type so that outputs 0, 1 and 2 all exist. Switch, brightness and
        /// relative dimming land on object 6; set point, compensation factor and function land on
        /// object 9.
        /// </summary>
        [Fact]
        public void LightControllerPage_WritesSwitchBrightnessSetPointFactorDimmingAndFunction()
        {
            using (var fixture = new LrsFixture(0xA050))
            {
                var device = fixture.Device;

                // Switching on writes the single byte 1 to property 0xD4.
                device.SwitchOnOutput(2);
                LrsFixture.WaitUntil(() => fixture.Written(6, 0xD4) != null);
                Assert.Equal(new byte[] { 1 }, fixture.Written(6, 0xD4));

                // The brightness is written unchanged as one byte, so 200 becomes { 200 }.
                device.SetBrightnes(2, 200);
                LrsFixture.WaitUntil(() => fixture.Written(6, 0xD6) != null);
                Assert.Equal(new byte[] { 200 }, fixture.Written(6, 0xD6));

                // The handler is attached before the write so the refresh below can be observed.
                SetPointReadEventArgs setPoint = null;
                device.SetPointReceived += (s, e) => setPoint = e;
                device.WriteSetPoint(1, 77);
                LrsFixture.WaitUntil(() => fixture.Written(9, 0xDD) != null);
                // A set point is written as two bytes, the value 77 followed by 0. This matches
                // the "Val77.0" operation name checked in LrsRulesTests.
                Assert.Equal(new byte[] { 77, 0 }, fixture.Written(9, 0xDD));
                // Reading the set point back through a refresh shows that the simulated device
                // kept the written 77, not just that the write was sent.
                device.ScheduleOutputStatusRefresh(1);
                LrsFixture.WaitUntil(() => setPoint != null);
                Assert.Equal(77, setPoint.SetPoint[0]);

                device.WriteDayLightCompensationFactor(1, 30);
                LrsFixture.WaitUntil(() => fixture.Written(9, 0xE1) != null);
                Assert.Equal(new byte[] { 30 }, fixture.Written(9, 0xE1));

                // The relative-dimming step byte 0x0B is passed through as is.
                device.StartRelativeDimming(0, 0x0B);
                LrsFixture.WaitUntil(() => fixture.Written(6, 0xD5) != null);
                Assert.Equal(new byte[] { 0x0B }, fixture.Written(6, 0xD5));

                // the light control function is on object 9, property 0x14
                device.DeactivateFunction(ControlFunction.CntrlFunction, 0);
                LrsFixture.WaitUntil(() => fixture.Written(9, 0x14) != null);
                // Deactivating a function writes 0 to its property.
                Assert.Equal(new byte[] { 0 }, fixture.Written(9, 0x14));
            }
        }

        /// <summary>
        /// Starting and stopping calibration both write property 0xE4: 1 to start and 0 to stop.
        /// </summary>
        [Fact]
        public void LightCalibration_TogglesAndStartsDaylightAndArtificialLight()
        {
            using (var fixture = new LrsFixture(0xA049))
            {
                var device = fixture.Device;

                device.StartCalibration(0);
                LrsFixture.WaitUntil(() => fixture.Written(9, 0xE4) != null);
                Assert.Equal(new byte[] { 1 }, fixture.Written(9, 0xE4));
                device.StopCalibration(0);
                // The earlier wait already made Written non-null, so indexing [0] here cannot meet
                // a null.
                LrsFixture.WaitUntil(() => fixture.Written(9, 0xE4)[0] == 0);

                device.StartDaylightCalibration(1);
                device.StartArtificialLightCalibration(1);
                // Both calibrations are queued before either one is checked, so the wait covers
                // both properties in whichever order they arrive.
                LrsFixture.WaitUntil(() => fixture.Written(9, 0xE3) != null && fixture.Written(9, 0xE2) != null);
                Assert.Equal(new byte[] { 1 }, fixture.Written(9, 0xE3));
                Assert.Equal(new byte[] { 1 }, fixture.Written(9, 0xE2));
            }
        }

        /// <summary>
        /// A single ScheduleOutputStatusRefresh raises all of these events. Each handler keeps the
        /// latest arguments, so null means "not received yet".
        /// </summary>
        [Fact]
        public void OutputRefresh_ReadsSwitchBrightnessSensorsAndTheOutputsControllerValues_AndKeepsReadingThem()
        {
            using (var fixture = new LrsFixture(0xA049))
            {
                var device = fixture.Device;
                byte[] switches = null, brightness = null, sensors = null;
                SetPointReadEventArgs setPoint = null;
                CurrentSetPointReadEventArgs currentSetPoint = null;
                DayLightCompensationFactorReadEventArgs factor = null;
                LightCalibrationStatusReadEventArgs calibration = null;
                FunctionStatusReadEventArgs function = null;
                device.SwitchStatusesReceivedForAllChannels += (s, e) => switches = e;
                device.BrightnessValuesReceivedForAllChannels += (s, e) => brightness = e;
                device.SensorsValuesReceivedForAllChannels += (s, e) => sensors = e;
                device.SetPointReceived += (s, e) => setPoint = e;
                device.CurrentSetPointReceived += (s, e) => currentSetPoint = e;
                device.DayLightCompensationFactorReceived += (s, e) => factor = e;
                device.LightCalibrationStatusReceived += (s, e) => calibration = e;
                device.FunctionStatusReceived += (s, e) => function = e;

                device.ScheduleOutputStatusRefresh(1);
                LrsFixture.WaitUntil(() => switches != null && brightness != null && sensors != null && setPoint != null
                                           && factor != null && calibration != null && function != null);

                // There is one value per output of the two-output device. 1, 128 and 102 are what
                // the simulated device answers by default.
                Assert.Equal(new byte[] { 1, 1 }, switches);
                Assert.Equal(new byte[] { 128, 128 }, brightness);
                Assert.Equal(new byte[] { 102, 102 }, sensors);
                // The set-point event carries the channel that was refreshed, so channel 1 is
                // answered with 153 from the simulated device.
                Assert.Equal(1, setPoint.Channel);
                Assert.Equal(153, setPoint.SetPoint[0]);
                Assert.Equal(ControlFunction.CntrlFunction, function.ControlFunction);
                Assert.Equal(128, factor.Value);
                // The simulated device reports calibration as possible but not yet running.
                Assert.False(calibration.LightCalibrationIsRunning);
                Assert.True(calibration.LightCalibrationIsAvailable);

                // Start calibration on the page (its command) enables its Stop (CanStopCalibration) without entering it again
                device.StartCalibration(1);
                // The handler replaces calibration on every read, so this wait ends only once a
                // later cyclic read reports running. That shows the refresh keeps reading after
                // its first answers.
                LrsFixture.WaitUntil(() => calibration.LightCalibrationIsAvailable && calibration.LightCalibrationIsRunning);
            }
        }
    }
}
