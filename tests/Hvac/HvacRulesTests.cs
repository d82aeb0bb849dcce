/*
 * The rules the HVAC jobs rest on: the configuration is read in nine-byte parts whose names the
 * simulated device answers, and the monitoring replies are decoded into temperatures, modes and
 * input errors.
 */
using System.Linq;
using Extension.Hvac.Extensions;
using Extension.Hvac.Model;
using Extension.Vcs.Configuration;
using Extension.Vcs.Devices;
using lanleLor.Base;
using Xunit;

namespace Tests.Hvac
{
    /// <summary>
    /// Checks of encoding and decoding only; each test builds its own objects and needs no
    /// connection.
    /// </summary>
    public class HvacRulesTests
    {
        [Fact]
        public void ConfigurationPartsAreNamedAlikeByTheReaderAndTheSimulatedDevice()
        {
            // No communication controller is given, because the device is only asked for its
            // configuration size and its read operations.
            var device = new Vcs4x1Device(null);
            var size = device.DeviceConfiguration.Size;
            var simulatedDevice = new SimulatedDevice();
            // Each configuration byte is filled with its own index, wrapping after 255, so the
            // bytes a part returns show which offset it covers.
            SimulatedDeviceCreator.RegisterSimulatedProperties(simulatedDevice, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());

            // The first read operation reads the changeset number, and the rest read the
            // configuration parts.
            var names = device.CreateReadConfigurationOperations().Select(op => op.Name).ToArray();

            Assert.Equal(1404, size);
            Assert.Equal("Read.ChangesetNumber", names[0]);
            // 1404 bytes in nine-byte parts gives 1404 / 9 = 156 parts, and the simulated device
            // must answer every one of their names.
            Assert.Equal(156, names.Length - 1);
            Assert.All(names.Skip(1), name => Assert.NotNull(simulatedDevice.Read(name)));
            // Parts are numbered from 1, so part 2 starts at offset 9 and holds bytes 9 to 17.
            Assert.Equal(Enumerable.Range(9, 9).Select(i => (byte)i), (byte[])simulatedDevice.Read("Read.DeviceConfiguration.Part2.Of156"));
        }

        [Fact]
        public void RtcReplyGivesTemperaturesInHundredthsAndMarksUnavailableOnes()
        {
            // Temperatures are in hundredths, low byte first: 0x0866 = 2150 gives 21.5 °C and
            // 0x0834 = 2100 gives 21.0. The comma is replaced so the check also holds where the
            // decimal separator is a comma.
            var info = new RtcSetpointAndModeInfo(1, 0, new byte[] { 0x00, 0x66, 0x08, 0x34, 0x08, 0x02, 0x00 });
            Assert.Equal("21.5 °C", info.CurrentRoomTemperatureUserFriendly.Replace(',', '.'));
            Assert.Equal(21.0, info.SetPointTemperature, 2);
            Assert.Equal(OperatingMode.Standby, info.OperatingMode);
            Assert.Equal(HeatingOrCoolingMode.Cooling, info.HeatingCoolingMode);

            // 0x7FFF in a temperature field marks it unavailable, and the room temperature then
            // reads as two dashes.
            var unavailable = new RtcSetpointAndModeInfo(1, 0, new byte[] { 0x00, 0xFF, 0x7F, 0xFF, 0x7F, 0x00, 0x01 });
            Assert.False(unavailable.CurrentRoomTeperatureAvailable);
            Assert.Equal("--", unavailable.CurrentRoomTemperatureUserFriendly);
            Assert.False(unavailable.SetPointTemperatureAvailable);

            // A reply too short to hold the temperatures leaves the text null instead of throwing.
            var tooShort = new RtcSetpointAndModeInfo(1, 0, new byte[] { 0x00, 0x66 });
            Assert.Null(tooShort.CurrentRoomTemperatureUserFriendly);
        }

        [Fact]
        public void InputReplyOfZeroOrAllOnesIsAnInputError()
        {
            // Raw values 0x0000 and 0xFFFF both mark an input error; 0x0866 does not, and that
            // reply is also expected to report its value as overwritten.
            Assert.True(new InputStatus(0, 0, new byte[] { 0x00, 0x00, 0x00 }).InputHasAnError);
            Assert.True(new InputStatus(0, 0, new byte[] { 0xFF, 0xFF, 0x01 }).InputHasAnError);
            var value = new InputStatus(0, 0, new byte[] { 0x66, 0x08, 0x01 });
            Assert.False(value.InputHasAnError);
            Assert.True(value.ValueOverwritten);
        }
    }
}
