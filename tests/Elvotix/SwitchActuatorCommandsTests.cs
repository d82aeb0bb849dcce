/*
 * The manual commands of the switch actuator screens, each from the service the screen's command
 * calls (the screens themselves hold WPF types) down to the frame that reaches the simulated
 * device: [return code, service, length, channel high, channel low, input index, value length,
 * value...] to the channel's function property.
 */
using System;
using System.Linq;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Extensions.Sahs;
using Extension.Elvotix.Extensions.SasProfessional;
using Extension.Elvotix.Model;
using Extension.Elvotix.Model.Shutter;
using Xunit;

namespace Tests.Elvotix
{
    /// <summary>
    /// Each test builds its own fixture over a newly simulated device and disposes it at the end,
    /// so frames recorded in one test never reach another.
    /// </summary>
    public class SwitchActuatorCommandsTests
    {
        /// <summary>
        /// Property id of the recorded call for the device-wide central commands; the fixture reads
        /// it from the digits after "Prop" in the simulated device's property name.
        /// </summary>
        private const byte ChannelFunction = 0xD1;
        /// <summary>
        /// Property id on which the input writes of the output, security, logic and energy tabs
        /// arrive; group monitoring writes use 0xE3 instead.
        /// </summary>
        private const byte DataWrite = 0xDA;
        /// <summary>
        /// Service byte of those input writes; in the expected request it comes second, after a
        /// leading 0.
        /// </summary>
        private const byte WriteInput = 0x86;

        /// <summary>
        /// Returns a connected SAH/S fixture with its parameters read. It throws if the
        /// after-connect step takes over 30 seconds or does not succeed, and the caller must
        /// dispose it.
        /// </summary>
        private static SwitchActuatorFixture ConnectSahs()
        {
            var fixture = new SwitchActuatorFixture(typeof(Sahs81071Extension));
            fixture.ConnectAndReadParameters();
            return fixture;
        }

        /// <summary>
        /// Same steps as ConnectSahs, for the SA/S Professional extension that the energy tests
        /// need.
        /// </summary>
        private static SwitchActuatorFixture ConnectSasProfessional()
        {
            var fixture = new SwitchActuatorFixture(typeof(Sas41652Extension));
            fixture.ConnectAndReadParameters();
            return fixture;
        }

        /// <summary>
        /// Device status tab: the central commands go to the device channel's inputs.
        /// </summary>
        [Fact]
        public void DeviceStatusCentralCommands_WriteTheDeviceChannelsInputs()
        {
            using (var fixture = ConnectSahs())
            {
                var device = fixture.ParameterServices.GetService<ISahDeviceService>();

                // Every command must report true when called; the frames it sends are awaited
                // below.
                Assert.True(device.MoveAllShutters(false));
                Assert.True(device.StopMovingAllShutters());
                // Integer arithmetic: 50 * 255 = 12750, and 12750 / 100 = 127. That is 50 % as a
                // device byte, which the frame for input 6 carries.
                Assert.True(device.MoveShuttersToPosition(50 * 255 / 100));
                Assert.True(device.AdjustSlatsPosition(255));
                Assert.True(device.RecallScene(3));
                Assert.True(device.StoreScene(4));
                Assert.True(device.SetLoadShedding(2));
                Assert.True(device.ChangeCentralCommandSwitchState(true));

                // Each wait scans every frame recorded so far, so the waits need not follow the
                // sending order; a missing frame throws TimeoutException after 10 seconds. The
                // data is input index, value length 1, value: MoveAllShutters(false) is input 4,
                // value 0.
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 4, 1, 0);
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 5, 1, 1);
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 6, 1, 127);
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 7, 1, 255);
                // RecallScene(3) goes out as 2, the scene number minus 1.
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 8, 1, 2);
                // StoreScene(4) goes out as 0x80 | (4 - 1) = 0x83, on the same input as recall but
                // with the learn bit set.
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 8, 1, 0x83);
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 3, 1, 2);
                fixture.WaitForFrame(ChannelFunction, CommunicationChannel.CC8, 1, 2, 1, 1);

                // Entering the tab reads the active load shedding stage and the shutters' positions.
                byte[] loadShedding = null;
                Extension.Elvotix.Communication.Services.Events.CommunicationEvent<ushort> positions = null;
                var shutter = fixture.ParameterServices.GetService<IShutterService>();
                // The handler is attached before ReadAllBlindsPosition, so an answer cannot arrive
                // before anyone listens for it.
                shutter.ReadAllBlindsPositionEvent += (sender, e) => positions = e;
                device.GetLoadSheddingStageClient(data => loadShedding = data);
                shutter.ReadAllBlindsPosition();
                // Both reads answer through callbacks, so the test polls until both results are
                // set, or times out after 10 seconds.
                fixture.WaitUntil(() => loadShedding != null && positions != null);
                // The simulated device must report exactly channels 0x1E and 0x1F, in this order.
                Assert.Equal(new[] { 0x1E, 0x1F }, positions.ChannelsValues.Select(value => (int)value.ChannelIndex));
            }
        }

        /// <summary>
        /// Weather/safety alarms of the security channel; forced operation and block of a shutter.
        /// </summary>
        [Fact]
        public void AlarmsForcedOperationAndBlock_WriteTheSecurityAndShutterInputs()
        {
            using (var fixture = ConnectSahs())
            {
                var security = fixture.ParameterServices.GetService<ISecurityService>();
                var shutter = fixture.ParameterServices.GetService<IShutterService>();
                // The device type is registered once per lifetime scope, so each access to Device
                // returns the instance that connecting filled.
                var securityChannel = fixture.Device.GetSecuritySettingsChannelIndex();
                var shutterChannel = fixture.Device.GetSwitchShutterChannelIndex(0);

                Assert.True(security.SetAlarmStatus(securityChannel, AlarmType.RainAlarm, true));
                Assert.True(security.SetSafetyAlarmStatus(securityChannel, SafetyAlarmType.Alarm2, false));
                // The mode Activated1Bit0Active inverts the flag: true goes out on input 0x0A as
                // 0.
                Assert.True(shutter.Set1BitForcedOperation(shutterChannel, true, ForcedOperationMode.Activated1Bit0Active));
                // The two flags are packed with the first one as bit 1: (true, false) goes out as
                // 2, while the switching test's (true, true) gives 3.
                Assert.True(shutter.Set2BitForcedOperation(shutterChannel, true, false, ForcedOperationMode.Activated2Bit));
                // With the Deactivated mode the call reports false, and no frame is expected for
                // it.
                Assert.False(shutter.Set1BitForcedOperation(shutterChannel, true, ForcedOperationMode.Deactivated));
                Assert.True(shutter.SetBlock(shutterChannel, true));

                // A rain alarm set to true is input 7 with value 1; safety alarm 2 set to false is
                // input 2 with value 0.
                fixture.WaitForFrame(DataWrite, WriteInput, securityChannel, 7, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, securityChannel, 2, 1, 0);
                fixture.WaitForFrame(DataWrite, WriteInput, shutterChannel, 0x0A, 1, 0);
                fixture.WaitForFrame(DataWrite, WriteInput, shutterChannel, 0x0B, 1, 2);
                fixture.WaitForFrame(DataWrite, WriteInput, shutterChannel, 0x09, 1, 1);
            }
        }

        /// <summary>
        /// Shading output tab: the toggles and the sun positions of a shutter output; its shutter
        /// control moves to the height and slat position entered (50 % and 25 %, as device values).
        /// </summary>
        [Fact]
        public void ShadingOutputToggles_WriteTheShuttersAutomaticInputs()
        {
            using (var fixture = ConnectSahs())
            {
                var shutter = fixture.ParameterServices.GetService<IShutterService>();
                // Output 0 runs a shutter on this simulated device, so the shutter service's
                // inputs apply to its channel.
                var channel = fixture.Device.GetSwitchShutterChannelIndex(0);

                Assert.True(shutter.SetAutomaticSunProtection(channel, true));
                Assert.True(shutter.SetAutomaticControlBlocked(channel, false));
                Assert.True(shutter.SetDirectControlBlocked(channel, true));
                Assert.True(shutter.SetSun(channel, true));
                Assert.True(shutter.SetHeightForSun(channel, 200));
                Assert.True(shutter.SetSlatForSun(channel, 100));
                // Height and slat values pass through unchanged: 128 of 255 is about 50 % and 64
                // of 255 about 25 %, sent on inputs 0x06 and 0x07.
                Assert.True(shutter.MoveToHeightPosition(channel, 128));
                Assert.True(shutter.MoveToSlatPosition(channel, 64));

                // Each setter has its own input on the shutter channel. A boolean goes out as 0 or
                // 1 with length 1, and a byte value goes out as it is.
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0C, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x10, 1, 0);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x11, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0D, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0E, 1, 200);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0F, 1, 100);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x06, 1, 128);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x07, 1, 64);
            }
        }

        /// <summary>
        /// Switching output tab (switch on/off is the connect test's): forced operation, block,
        /// blinking, staircase lighting and the time function of a switching output.
        /// </summary>
        [Fact]
        public void SwitchingOutputTabCommands_WriteTheSwitchingInputs()
        {
            using (var fixture = ConnectSahs())
            {
                var switching = fixture.ParameterServices.GetService<ISwitchingService>();
                // Output index 2 is a switching output on this device, unlike outputs 0 and 1.
                var channel = fixture.Device.GetSwitchShutterChannelIndex(2);

                // Activated1Bit1Active keeps the flag as it is, so true goes out as 1. The shutter
                // test's 0Active mode sends 0 for the same true.
                Assert.True(switching.Set1BitForcedOperation(channel, true, ForcedOperationMode.Activated1Bit1Active));
                Assert.True(switching.Set2BitForcedOperation(channel, true, true, ForcedOperationMode.Activated2Bit));
                Assert.True(switching.SetBlock(channel, true));
                Assert.True(switching.ToggleBlinking(channel, true));
                Assert.True(switching.SetStaircaseLighting(channel, true));
                Assert.True(switching.SetStaircaseLightingPermamentOn(channel, true));
                Assert.True(switching.DisableTimeFunction(channel, true));

                // The block and forced operation commands use different input numbers here than on
                // a shutter channel: block is 0x02 here and 0x09 there.
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x04, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x05, 1, 3);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x02, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x01, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0B, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0A, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x03, 1, 1);
            }
        }

        /// <summary>
        /// Scenes of a switching and of a shutter output: recall sends the scene's number - 1, store
        /// sets the learn bit.
        /// </summary>
        [Fact]
        public void ScenesOfSwitchingAndShutterOutputs_AreRecalledAndStored()
        {
            using (var fixture = ConnectSahs())
            {
                var switchingChannel = fixture.Device.GetSwitchShutterChannelIndex(2);
                var shutterChannel = fixture.Device.GetSwitchShutterChannelIndex(0);

                Assert.True(fixture.ParameterServices.GetService<ISwitchingService>().RecallScene(switchingChannel, 5));
                Assert.True(fixture.ParameterServices.GetService<ISwitchingService>().StoreScene(switchingChannel, 5));
                Assert.True(fixture.ParameterServices.GetService<IShutterService>().RecallScene(shutterChannel, 64));
                Assert.True(fixture.ParameterServices.GetService<IShutterService>().StoreScene(shutterChannel, 1));

                // Switching scene 5: recall sends 5 - 1 = 4, and store sends 0x80 | 4 = 0x84.
                fixture.WaitForFrame(DataWrite, WriteInput, switchingChannel, 0x07, 1, 4);
                fixture.WaitForFrame(DataWrite, WriteInput, switchingChannel, 0x07, 1, 0x84);
                // Shutter scene 64 is recalled as 63 without the learn bit, and storing scene 1
                // sends 0x80 | 0 = 0x80.
                fixture.WaitForFrame(DataWrite, WriteInput, shutterChannel, 0x12, 1, 63);
                fixture.WaitForFrame(DataWrite, WriteInput, shutterChannel, 0x12, 1, 0x80);
            }
        }
    

        /// <summary>
        /// Logic tab: the function item's inputs A, B and invert, and the threshold item's input and
        /// limits (a 1-byte, a 2-byte exponent form (30.00 °C) and a 4-byte threshold).
        /// </summary>
        [Fact]
        public void LogicFunctionAndThresholdItems_WriteTheLogicChannelsInputs()
        {
            using (var fixture = ConnectSahs())
            {
                var logic = fixture.ParameterServices.GetService<ISahLogicService>();
                // The inputs do not follow the call order: input B is 0x03 and invert is 0x02.
                var channel = fixture.Device.GetSahLogicChannelIndex(0);

                Assert.True(logic.SetInputA(channel, true));
                Assert.True(logic.SetInputB(channel, false));
                Assert.True(logic.SetInputInvert(channel, true));
                Assert.True(logic.ChangeThreshold1InputValue(channel, 40));
                // The results of these limit setters are not asserted; only their frames on inputs
                // 0x0F and 0x1A check them.
                logic.ChangeThreshold1UpperThreshold(channel, 90);
                logic.ChangeThreshold1LowerThreshold(channel, 10);
                // 3000 is 30.00 in hundredths, which is too large for an 11-bit signed mantissa
                // (at most 2047). Read as a sign bit, 4 exponent bits and 11 mantissa bits, 0x0D
                // 0xDC gives exponent 1 and mantissa 0x5DC = 1500, and 1500 × 2 = 3000.
                Assert.True(logic.ChangeThreshold4InputValue(channel, 3000));
                // The 4-byte threshold goes out most significant byte first, so 0x01020304 becomes
                // 1, 2, 3, 4 after the length 4.
                Assert.True(logic.ChangeThreshold10InputValue(channel, 0x01020304));

                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x01, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x03, 1, 0);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x02, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x04, 1, 40);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0F, 1, 90);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x1A, 1, 10);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x07, 2, 0x0D, 0xDC);
                fixture.WaitForFrame(DataWrite, WriteInput, channel, 0x0D, 4, 1, 2, 3, 4);
            }
        }

        /// <summary>
        /// Energy tab of a SA/S Professional: intermediate meter, total meter reset, voltage and
        /// cos phi (4-byte floats, big-endian), load thresholds of an output and of a monitored
        /// group, contact supervision acknowledge, each write sent once; the overview's readings.
        /// </summary>
        [Fact]
        public void EnergyCommands_WriteTheEnergyAndGroupMonitoringInputsOnce()
        {
            using (var fixture = ConnectSasProfessional())
            {
                var energy = fixture.ParameterServices.GetService<IEnergyMeasurementService>();
                var groups = fixture.ParameterServices.GetService<IGroupMonitoringService>();
                // The cast to byte lets the index sit in the byte arrays of the checks below,
                // whose channel high byte is fixed at 0.
                var output = (byte)fixture.Device.GetEnergyMeasurementChannelIndex(1);
                // Reverses BitConverter's bytes, which on a little-endian machine gives the
                // big-endian order the frames carry: 230f (0x43660000) becomes 43 66 00 00.
                byte[] Float(float value) => Enumerable.Reverse(BitConverter.GetBytes(value)).ToArray();

                // The results of several setters here are not checked; their frames alone verify
                // them.
                energy.StartStopIntermediateMeter(output, true);
                Assert.True(energy.ResetTotalEnergyMeter(output));
                energy.SetVoltage(output, 230f);
                energy.SetPowerFactorCosPhi(output, 0.9f);
                energy.SetOverloadMaximumThreshold(output, 16f, true);
                Assert.True(energy.StatusSupervisionAcknowledge(output));
                // Group monitoring passes group 3 straight through as the channel index of its
                // frames.
                groups.SetStandbyUnderloadThreshold(3, 0.5f, false);
                Assert.True(groups.ResetTotalEnergyMeter(3));

                fixture.WaitForFrame(DataWrite, WriteInput, output, 0x04, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, output, 0x03, 1, 1);
                fixture.WaitForFrame(DataWrite, WriteInput, output, new byte[] { 0x01, 4 }.Concat(Float(230f)).ToArray());
                fixture.WaitForFrame(DataWrite, WriteInput, output, new byte[] { 0x02, 4 }.Concat(Float(0.9f)).ToArray());
                fixture.WaitForFrame(DataWrite, WriteInput, output, new byte[] { 0x05, 4 }.Concat(Float(16f)).ToArray());
                fixture.WaitForFrame(DataWrite, WriteInput, output, 0x0D, 1, 1);
                // Group writes go to property 0xE3 with service 8 rather than DataWrite and
                // WriteInput; the threshold is input 0x09 and the meter reset is input 0x01.
                fixture.WaitForFrame(0xE3, 8, 3, new byte[] { 0x09, 4 }.Concat(Float(0.5f)).ToArray());
                fixture.WaitForFrame(0xE3, 8, 3, 0x01, 1, 1);

                // The overview reads an output's total energy and a group's power.
                byte[] total = null, power = null;
                // Both reads answer with raw bytes through callbacks, and only their arrival is
                // checked.
                energy.GetTotalEnergyConsumptionValue(output, data => total = data);
                groups.GetPower(3, data => power = data);
                fixture.WaitUntil(() => total != null && power != null);

                // The pause gives a repeated reset write time to be recorded before the count is
                // taken.
                System.Threading.Thread.Sleep(1000);
                // Frames is locked because it is filled apart from the test's own calls. Bytes 3
                // to 5 of a request are channel high, channel low and input, so this counts the
                // resets of this output's total meter (input 0x03), which must be exactly one.
                lock (fixture.Frames)
                    Assert.Single(fixture.Frames, frame => frame.Item1 == DataWrite && frame.Item2.Skip(3).Take(3).SequenceEqual(new byte[] { 0, output, 0x03 }));
            }
        }

        /// <summary>
        /// Energy tab charts: what an output's monitoring reads for them from the simulated device,
        /// its current and power (4-byte values last) and its total and intermediate meter
        /// histories (7 and 3 periods, today's index last), in the lengths the output decodes.
        /// </summary>
        [Fact]
        public void EnergyCharts_ReadTheOutputsCurrentPowerAndMeterHistories()
        {
            using (var fixture = ConnectSasProfessional())
            {
                var energy = fixture.ParameterServices.GetService<IEnergyMeasurementService>();
                var output = fixture.Device.GetEnergyMeasurementChannelIndex(0);
                byte[] current = null, power = null, total = null, intermediate = null;

                energy.GetCurrent(output, data => current = data);
                // Power is read in ShortAddress execution mode, unlike the other three reads.
                energy.GetPower(output, data => power = data, lanleLor.Base.ExecutionMode.ShortAddress);
                energy.GetTotalEnergyPeriodConsumptionGroup(output, data => total = data);
                energy.GetIntermediateMeterPeriodConsumptionGroup(output, data => intermediate = data);
                fixture.WaitUntil(() => current != null && power != null && total != null && intermediate != null);

                // Current and power each need 4 leading bytes plus a 4-byte value, so at least 8
                // bytes.
                Assert.True(current.Length >= 4 + 4 && power.Length >= 4 + 4);
                // The total history needs at least 4 + 7 × 2 + 1 = 19 bytes: seven 2-byte periods,
                // then an index byte that must be 0 to 6.
                Assert.True(total.Length >= 4 + 7 * 2 + 1 && total.Last() < 7);
                // The intermediate history needs at least 4 + 3 × 8 + 1 = 29 bytes: three 8-byte
                // periods, then an index byte of 0 to 2.
                Assert.True(intermediate.Length >= 4 + 3 * 8 + 1 && intermediate.Last() < 3);
            }
        }
    }
}
