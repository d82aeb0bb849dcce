/*
 * The LK/S jobs through the program's own classes in simulation mode: the device check when
 * connecting (manufacturer and magic number), the line settings read after connecting (coupler)
 * or the repeater configuration, and the filter table read with progress and shown as 3-level,
 * 2-level or free group addresses. The tabs' texts are a WPF resource dictionary (loaded by pack
 * URI), so the tests stop at the device and the filter-table tab, which read none of them.
 */
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Calrono.Models;
using lanleLor.Calrono.ViewModels;
using Xunit;

namespace Tests.Calrono
{
    /// <summary>
    /// Each test starts from its own SimulatedCoupler; the optional constructor argument changes
    /// the simulated device's answers before the program reads them.
    /// </summary>
    public class CalronoJobsTests
    {
        /// <summary>
        /// Another device: the simulated coupler answers the read with other bytes.
        /// </summary>
        private static void Answer(SimulatedDevice device, Operation read, params byte[] answer)
        {
            // Stores the answer under the rendered name of the read operation as a property
            // without channels, so the program's next execution of that read gets these bytes.
            device.Write(new DeviceInfoProperty { Name = read.Render(), ChannelsAware = "NoChannels" }, 0, answer);
        }

        [Fact]
        public void Connecting_AcceptsTheCouplerByManufacturerAndMagicNumber_AndRefusesAnotherMagicNumber()
        {
            using (var coupler = new SimulatedCoupler())
            {
                Assert.True(coupler.Extension.CheckIfConnectedDeviceIsHandledByThisExtension(coupler.Controller));
            }

            // Only the magic-number answer differs from the default coupler's, so the refusal
            // comes from the magic number alone.
            using (var other = new SimulatedCoupler(device => Answer(device, Operation.ReadMagicNumber, 0x0A, 0x12)))
            {
                Assert.False(other.Extension.CheckIfConnectedDeviceIsHandledByThisExtension(other.Controller));
            }
        }

        [Fact]
        public void AfterConnecting_TheCouplerModeAndBothDirectionsLineSettingsAreRead()
        {
            using (var coupler = new SimulatedCoupler())
            {
                // The after-connect reads must succeed before the device model's mode and line
                // settings below hold read values.
                Assert.Equal(ExecutionResult.Success, coupler.InitializeAndReadInitially());

                var device = coupler.Device;
                Assert.Equal(CalronoMode.Coupler, device.CalronoMode);
                Assert.Equal(Status.On, device.MainLineGroupCommunicationConfiguration.GroupTelegrams0To13Filter);
                Assert.Equal(Status.On, device.MainLineGroupCommunicationConfiguration.GroupTelegrams14To31Route);
                Assert.Equal(Status.On, device.MainLineGroupCommunicationConfiguration.RepeatGroupTransmissionErrors);
                // Repeating transmission errors is On for the main line and Off for the sub line,
                // which shows the two directions are read separately.
                Assert.Equal(Status.Off, device.SubLineGroupCommunicationConfiguration.RepeatGroupTransmissionErrors);
                Assert.Equal(Status.On, device.MainLineIndividuallyAddressedCommunicationConfiguration.PhysicalAddressFilterSettingsFilter);
                Assert.Equal(Status.On, device.MainLineIndividuallyAddressedCommunicationConfiguration.BroadcastFilterSettingsRoute);
                Assert.Equal(Status.On, device.SubLineIndividuallyAddressedCommunicationConfiguration.BroadcastFilterSettingsBlock);
            }
        }

        [Fact]
        public void DeviceWithADeviceAddress_IsARepeater()
        {
            // Answering the device-address read with a value turns the mode from Coupler, as in
            // the default device, to Repeater.
            using (var coupler = new SimulatedCoupler(device => Answer(device, Operation.ReadDeviceAddress, 64)))
            {
                coupler.InitializeAndReadInitially();

                Assert.Equal(CalronoMode.Repeater, coupler.Device.CalronoMode);
            }
        }

        [Fact]
        public void FilterTable_IsReadWithProgress_AndShownAsThreeLevelTwoLevelOrFreeAddresses()
        {
            using (var coupler = new SimulatedCoupler())
            {
                coupler.InitializeAndReadInitially();
                // The tab is created before the read is scheduled, so it receives the progress
                // updates from the start.
                var tab = new FilterTableViewModel(coupler.Device, coupler.Host);

                coupler.Device.ScheduleFilterTableRead();

                // Scheduling returns before the read ends, so the test polls the tab's progress
                // text until it reaches "100%".
                SimulatedCoupler.WaitUntil(() => tab.ReadingProgress == "100%");
                var mainGroups = tab.FilterTable.ThreeLevelGroupAddressTable.Nodes;
                Assert.Equal(new object[] { 0, 1 }, mainGroups.Select(n => n.Value));
                // The leaves under main group 0 flatten across its middle groups into three
                // addresses in order.
                Assert.Equal(new[] { "0/0/1", "0/0/3", "0/1/0" }, mainGroups[0].Nodes.SelectMany(middle => middle.Nodes).Select(leaf => leaf.Value.ToString()));
                Assert.Equal("1/2/3", mainGroups[1].Nodes.Single().Nodes.Single().Value.ToString());
                Assert.True(tab.FilterTable.HasEntries);

                // Three-level is cleared before two-level is set, and the switch empties the
                // three-level tree.
                tab.ThreeLevelGroupAddressSelected = false;
                tab.TwoLevelGroupAddressSelected = true;
                Assert.Empty(tab.FilterTable.ThreeLevelGroupAddressTable.Nodes);
                Assert.Equal(GroupAddressMode.TwoLevels, tab.GroupAddressMode);
                // In two-level form, 1/2/3 becomes 1/515, since middle group 2 and subgroup 3
                // combine as 2×256+3.
                Assert.Equal("1/515", tab.FilterTable.TwoLevelGroupAddressTable.Nodes[1].Nodes.Single().Value.ToString());

                tab.TwoLevelGroupAddressSelected = false;
                tab.FreeGroupAddressSelected = true;
                // Free addresses are single numbers: 0/0/1 is 1, 0/1/0 is 256, and 1/2/3 is
                // 1×2048+515 = 2563.
                Assert.Equal(new[] { 1, 3, 256, 2563 }, tab.FilterTable.FreeGroupAddress.GroupAddresses.Select(a => a.SubGroup));
            }
        }

        [Fact]
        public void FilterTable_ReadAgainWithoutEntries_ShowsNoEntriesOnceRebuilt()
        {
            using (var coupler = new SimulatedCoupler())
            {
                coupler.InitializeAndReadInitially();
                var tab = new FilterTableViewModel(coupler.Device, coupler.Host);
                coupler.Device.ScheduleFilterTableRead();
                SimulatedCoupler.WaitUntil(() => tab.ReadingProgress == "100%");
                Assert.True(tab.FilterTable.HasEntries);

                // Both main groups' filter-table reads are answered with 65 zero bytes, so the
                // second read finds no entries.
                foreach (var mainGroup in new[] { 0, 1 })
                    coupler.Extension.SimulatedDevice.Write(new DeviceInfoProperty { Name = Operation.ReadFilterTable.Render(mainGroup), ChannelsAware = "NoChannels" }, 0, new byte[65]);
                var readAgain = false;
                // The tab's progress text is already "100%" from the first read, so the second
                // read's end is taken from the event. The handler is attached before scheduling so
                // that event is not missed, and |= keeps the flag set once 100 has been seen.
                coupler.Device.FilterTableReadingProgressChanged += (sender, percent) => readAgain |= percent == 100;
                coupler.Device.ScheduleFilterTableRead();
                SimulatedCoupler.WaitUntil(() => readAgain);
                // Selecting a display mode rebuilds the shown table from the new read, and only
                // then does HasEntries report false.
                tab.FreeGroupAddressSelected = true;

                Assert.False(tab.FilterTable.HasEntries);
            }
        }
    }
}
