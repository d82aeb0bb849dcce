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
        /// Each gateway is offered in the simulation list under its product line in the program's brand
        /// (DG/S 1.1 as 6197/41 under the brand of numbers) and connects with its after-connect reads done. The
        /// extension's view model adds the overview tab when the outputs have groups and the emergency tab
        /// when the device is emergency capable.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA019, BrandingMode.DRAVEVIO, "DG/S", "DG/S 1.1", 2, 0, false)]
        [InlineData((ushort)0xA019, BrandingMode.MELMENEX, "6197", "6197/41", 2, 0, false)]
        [InlineData((ushort)0xA057, BrandingMode.DRAVEVIO, "DG/S", "DG/S 1.16.1", 1, 16, false)]
        [InlineData((ushort)0xA076, BrandingMode.DRAVEVIO, "DG/S", "DGN/S 1.16.1", 1, 16, true)]
        public void EachGateway_IsOfferedUnderItsName_AndConnects(ushort deviceType, BrandingMode branding, string group, string name, int outputs, int groups, bool emergency)
        {
            using (var fixture = new GatewayFixture(deviceType, branding))
            {
                Assert.Contains(name, fixture.SimulationList.Single(g => g.Group == group).Devices);
                Assert.Equal(name, fixture.Extension.SimulatedDevice.Address);
                var device = (IDaliDevice)fixture.Device;
                Assert.Equal(outputs, device.Outputs.Count());
                Assert.Equal(groups, device.NumberOfGroupsPerOutput);
                Assert.Equal(groups, device.Outputs.First().DaliGroups.Count());
                Assert.Equal(emergency, device.Capabilities.EmergencyLightsCapable);

                Assert.Equal(60, device.Outputs.First().UsedAddresses.UsedDevicesIds.Count);
                Assert.Empty(device.Outputs.First().LampFailures.UsedDevicesIds);
            }
        }

        [Fact]
        public void GeneralTab_DimmingMode_IsSentAsSetDimmingCommandWithTheBrightnessLevels()
        {
            using (var fixture = new GatewayFixture(0xA057))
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
            using (var fixture = new GatewayFixture(0xA019))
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
            using (var fixture = new GatewayFixture(0xA057))
            {
                var device = (IDaliDevice)fixture.Device;

                Assert.Empty(((Extension.DALI.Devices.DaliDevice)device).CreateToggleAdditionalOperation(0, 3, GroupOrDevice.Group, true).Execute(null, 0, 0));
            }
        }

        [Fact]
        public void OverviewTab_SwitchesAGroup_AndReadsTheLevelsAndStatusesOfTheGroupsCyclically()
        {
            using (var fixture = new GatewayFixture(0xA057))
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
            using (var fixture = new GatewayFixture(0xA076))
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
