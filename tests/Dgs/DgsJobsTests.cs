/*
 * The DG/S and DGN/S DALI gateways through the program's own classes in simulation mode: one extension
 * per device type and its initial reads, the DALI library's general and outputs tab jobs as the gateway
 * frames they send (parameters on property 202, command on property 201 of object 5), and the reads of
 * the overview tab (devices with groups) and of the emergency tab (emergency-capable devices).
 */
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using Xunit;

namespace Tests.Dgs
{
    public class DgsJobsTests
    {
        /// <summary>
        /// The extension's view model adds the overview tab when the outputs have groups and the emergency tab
        /// when the device is emergency capable.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA019, 2, 0, false)]
        [InlineData((ushort)0xA057, 1, 16, false)]
        [InlineData((ushort)0xA076, 1, 16, true)]
        public void EachDeviceType_HasOneExtension_WhoseSimulatedDeviceAnswersTheInitialReads(ushort deviceType, int outputs, int groups, bool emergency)
        {
            using (var fixture = new GatewayFixture(deviceType, BrandingMode.Style1))
            {
                Assert.Single(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == deviceType);
                var device = (IDaliDevice)fixture.Device;
                Assert.Equal(outputs, device.Outputs.Count());
                Assert.Equal(groups, device.NumberOfGroupsPerOutput);
                Assert.Equal(groups, device.Outputs.First().DaliGroups.Count());
                Assert.Equal(emergency, device.Capabilities.EmergencyLightsCapable);

                fixture.ReadInitially();

                Assert.Equal(60, device.Outputs.First().UsedAddresses.UsedDevicesIds.Count);
                Assert.Empty(device.Outputs.First().LampFailures.UsedDevicesIds);
            }
        }

        [Fact]
        public void GeneralTab_DimmingMode_IsSentAsSetDimmingCommandWithTheBrightnessLevels()
        {
            using (var fixture = new GatewayFixture(0xA057, BrandingMode.Style1))
            {
                var device = (IDaliDevice)fixture.Device;

                device.SetDimmingMode(3, 2, DimmingMode.Dimming);

                GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop201") is byte[] command && command[0] == (byte)Command.SetDimming);
                var parameters = (byte[])fixture.Read("Obj5.Prop202");
                Assert.Equal(new[] { device.BrightnessSelected, device.BrightnessUnselected }, parameters.Take(2).ToArray());
                Assert.Equal(3, parameters.Length);
            }
        }

        [Fact]
        public void OutputsTab_ReadsBallastsAndFailuresOfEveryOutputCyclically()
        {
            using (var fixture = new GatewayFixture(0xA019, BrandingMode.Style1))
            {
                var device = (IDaliDevice)fixture.Device;
                var outputsRead = new System.Collections.Concurrent.ConcurrentBag<byte>();
                device.UsedAddressesRead += (sender, e) => outputsRead.Add((byte)e.Channel);

                device.ScheduleCyclicRefreshOfGeneralData();

                GatewayFixture.WaitUntil(() => outputsRead.Count(c => c == 1) >= 2 && outputsRead.Contains((byte)0));
            }
        }

        [Fact]
        public void ToggleAdditionalFunction_OfAGroupWithoutOne_SendsNothing()
        {
            using (var fixture = new GatewayFixture(0xA057, BrandingMode.Style1))
            {
                var device = (IDaliDevice)fixture.Device;

                Assert.Empty(((Extension.DALI.Devices.DaliDevice)device).CreateToggleAdditionalOperation(0, 3, GroupOrDevice.Group, true).Execute(null, 0, 0));
            }
        }

        [Fact]
        public void OverviewTab_SwitchesAGroup_AndReadsTheLevelsAndStatusesOfTheGroupsCyclically()
        {
            using (var fixture = new GatewayFixture(0xA057, BrandingMode.Style1))
            {
                var device = (IDaliDevice)fixture.Device;
                var levels = 0;
                var statuses = 0;
                device.LevelsRead += (sender, e) => levels++;
                device.GroupStatusRead += (sender, e) => statuses++;

                device.SetGroupLevel(0, 3, 255);
                GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop202") is byte[] parameters
                    && parameters.SequenceEqual(new byte[] { (byte)Command.SetGroupLevel, 0, 3, 255, 0 }));

                device.ScheduleCyclicRefreshOfOverviewData(0);
                GatewayFixture.WaitUntil(() => levels >= 4 && statuses >= 4);
            }
        }

        [Fact]
        public void EmergencyTab_ReadsWhichBallastsAreEmergencyConverters()
        {
            using (var fixture = new GatewayFixture(0xA076, BrandingMode.Style1))
            {
                var device = (IDaliDevice)fixture.Device;
                var reads = 0;
                device.EmergencyCapableRead += (sender, e) => reads++;

                device.ScheduleCyclicRefreshOfEmergencyDevices(0);

                GatewayFixture.WaitUntil(() => reads >= 2);
                Assert.True(device.CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(0, 63));
                Assert.False(device.CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(0, 0));
            }
        }
    }
}
