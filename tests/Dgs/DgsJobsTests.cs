/*
 * The DG/S and DGN/S DALI gateways connected from the simulation list (GatewayFixture): each offered under
 * its name and connected with its after-connect reads done, the DALI library's general, outputs and
 * addresses and groups tab jobs as the gateway frames they send (parameters on property 202, command on
 * property 201 of object 5) and the reads they schedule, and the reads of the overview tab (devices with
 * groups) and of the emergency tab (emergency-capable devices).
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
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

        /// <summary>
        /// The overview sets a group's level, and reads the levels and statuses of the groups (0-7 and 8-15) as it
        /// takes them: of its output, each from its segment's offset.
        /// </summary>
        [Fact]
        public void OverviewTab_SwitchesAGroup_AndReadsTheLevelsAndStatusesOfTheGroupsCyclically()
        {
            using (var fixture = new GatewayFixture(0xA057))
            {
                var device = (IDaliDevice)fixture.Device;
                var levels = new ConcurrentDictionary<int, byte>();
                var statuses = new ConcurrentDictionary<int, AdditionalFunctionStatus>();
                device.LevelsRead += (sender, e) =>
                {
                    if (e != null && e.Channel == 0)
                        for (var i = 0; i < e.Levels.Length; i++) levels[e.Offset + i] = e.Levels[i];
                };
                device.GroupStatusRead += (sender, e) =>
                {
                    if (e?.Statuses != null && e.Channel == 0)
                        for (var i = 0; i < e.Statuses.Count(); i++) statuses[e.Offset + i] = e.Statuses.ElementAt(i).AdditionalFunctionStatus;
                };

                device.SetGroupLevel(0, 3, 255);
                GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop202") is byte[] parameters
                    && parameters.SequenceEqual(new byte[] { (byte)Command.SetGroupLevel, 0, 3, 255, 0 }));

                device.ScheduleCyclicRefreshOfOverviewData(0);
                var groups = Enumerable.Range(0, 16).ToArray();
                GatewayFixture.WaitUntil(() => groups.All(g => levels.ContainsKey(g) && statuses.ContainsKey(g)));
                Assert.Equal(groups, levels.Keys.Concat(statuses.Keys).Distinct().OrderBy(g => g));
            }
        }

        /// <summary>
        /// The emergency tab reads which ballasts are emergency converters; for those found (56-63, as the overview
        /// asks again when they appear) it reads their levels, test statuses and capabilities four to an answer, and
        /// each test result.
        /// </summary>
        [Fact]
        public void EmergencyTab_ReadsTheLevelsTestStatusesAndResultsOfTheEmergencyConverters()
        {
            using (var fixture = new GatewayFixture(0xA076))
            {
                var device = (IDaliDevice)fixture.Device;
                var levels = new ConcurrentDictionary<int, byte>();
                var statuses = new ConcurrentDictionary<int, byte>();
                var results = new ConcurrentDictionary<int, byte[]>();
                var capabilities = new ConcurrentDictionary<int, bool>();
                var found = false;
                device.EmergencyCapableRead += (sender, e) =>
                {
                    if (!found && (found = e.UsedDevicesIds.Any()))
                        device.ScheduleCyclicRefreshOfEmergencyDevices(0);
                };
                device.EmergenycLevelsRead += (sender, e) => { for (var i = 0; i < 4; i++) levels[e.DeviceOffset + i] = e.Levels[i]; };
                device.EmergencyTestStatusRead += (sender, e) => { for (var i = 0; i < 4; i++) statuses[e.DeviceOffset + i] = e.Data[i]; };
                device.EmergencyTestResultRead += (sender, e) => results[e.Device] = e.TestData;
                device.EmergencyCapabilitiesRead += (sender, e) => { foreach (var c in e.EmergencyCapabilities) capabilities[c.DeviceIndex] = c.AutoTest; };

                device.ScheduleCyclicRefreshOfEmergencyDevices(0);

                var converters = Enumerable.Range(56, 8).ToArray();
                GatewayFixture.WaitUntil(() => converters.All(c => levels.ContainsKey(c) && statuses.ContainsKey(c) && results.ContainsKey(c) && capabilities.ContainsKey(c)));
                Assert.Equal(converters, levels.Keys.OrderBy(c => c));
                Assert.False(device.CheckIfDeviceIsEmergencyDeviceDiscoveredInRuntime(0, 0));
            }
        }

        /// <summary>
        /// A ballast dragged onto a group on the addresses and groups tab, and off it again: the gateway ends both.
        /// </summary>
        [Fact]
        public void GroupsTab_AddsABallastToAGroupAndRemovesIt()
        {
            using (var fixture = new GatewayFixture(0xA057))
            {
                var device = (IDaliDevice)fixture.Device;
                var results = new ConcurrentQueue<string>();
                var names = new[] { Command.AddGroupDevice.CreatePropertyName(0, 62, GroupOrDevice.Group), Command.RemoveGroupDevice.CreatePropertyName(0, 62, GroupOrDevice.Group) };
                fixture.Controller.OperationExecuted += (sender, e) =>
                {
                    if (names.Contains(e.Operation.Name))
                        results.Enqueue($"{e.Operation.Name}:{e.ExecutionResult}");
                };

                device.AddToGroup(0, 62, 15);
                device.RemoveFromGroup(0, 62, 15);

                GatewayFixture.WaitUntil(() => results.Count == 2);
                Assert.Equal(names.Select(name => $"{name}:{ExecutionResult.Success}"), results);
            }
        }

        /// <summary>
        /// The addresses and groups tab reads an output as each model selects it: none reads its ballasts on/off,
        /// DG/S 1.1 no output status, DG/S 1.16.1 and DGN/S no group conflicts, DGN/S its emergency converters.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA019, false, false)]
        [InlineData((ushort)0xA057, true, false)]
        [InlineData((ushort)0xA076, true, true)]
        public void AddressesAndGroupsTab_ReadsTheOutputAsTheModelSelects(ushort deviceType, bool outputStatus, bool emergencyConverters)
        {
            using (var fixture = new GatewayFixture(deviceType))
            {
                var device = (DaliDevice)fixture.Device;
                var scheduled = new List<string>();
                fixture.Controller.PrioritizedExecutor.ElementScheduled += (sender, e) => scheduled.Add(e.Element.Operation.Name);

                device.ScheduleCyclicRefreshOfDaliOutputData(0);

                Assert.Contains(device.CreateReadUsedAddresses(0).Name, scheduled);
                Assert.DoesNotContain(device.CreateReadSlaveOnOff(0).Name, scheduled);
                Assert.DoesNotContain(device.CreateRequestSlaveConflicts(0).Name, scheduled);
                Assert.Equal(outputStatus, scheduled.Contains(device.CreateRequestChannelStatus(0).Name));
                Assert.Equal(emergencyConverters, scheduled.Contains(device.CreateRequestEmergencyCapable(0).Name));
            }
        }
    }
}
