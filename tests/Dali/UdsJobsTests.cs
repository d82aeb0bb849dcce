/*
 * The UD/S jobs through the program's own classes in simulation mode: one extension per device type,
 * the initial reads, the channel and output status reads of the overview and status tabs, and the
 * commands of the detail tab as frames on the device's function property.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Uds.Devices;
using Extension.Uds.Model;
using Xunit;
using ChannelStatus = Extension.Uds.Model.ChannelStatus;

namespace Tests.Dali
{
    /// <summary>
    /// Each test builds its own UdsFixture in a using block, so no connection or simulated state
    /// carries over from one test to the next.
    /// </summary>
    public class UdsJobsTests
    {
        /// <summary>
        /// Each row pairs a device type with the number of logical channels its simulated
        /// configuration is expected to report.
        /// </summary>
        public static IEnumerable<object[]> DeviceTypes => new[]
        {
            new object[] { (ushort)0x4A11, 1 }, new object[] { (ushort)0x4A22, 2 }, new object[] { (ushort)0x4A14, 4 },
            new object[] { (ushort)0x4A24, 4 }, new object[] { (ushort)0x4A16, 6 }, new object[] { (ushort)0x4A26, 6 }
        };

        [Theory]
        [MemberData(nameof(DeviceTypes))]
        public void EachDeviceType_HasOneExtension_WhoseSimulatedDeviceAnswersTheInitialReads(ushort deviceType, int channels)
        {
            using (var fixture = new UdsFixture(deviceType))
            {
                // Asserts that exactly one loaded extension matches this device type, not merely
                // at least one.
                Assert.Single(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == deviceType);
                Assert.True(fixture.Extension.CheckApplicationVersion("1.0", out _));

                var configuration = fixture.Device.DeviceConfiguration;
                Assert.Equal(channels, configuration.NumberOfLogicalChannels);
                // Only channel 0 is checked for being enabled, because every listed type has at
                // least one channel.
                Assert.True(configuration.ChannelConfigurations[0].IsChannelEnabled);
            }
        }

        [Fact]
        public void OverviewAndStatusTabs_ReadChannelAndOutputStatuses()
        {
            using (var fixture = new UdsFixture(0x4A24))
            {
                var device = fixture.Device;
                var channelStatuses = new List<ChannelStatus>();
                OutputsStatuses outputs = null;
                // Additions go under a lock because the status events and the test's polling may
                // reach the list at the same time.
                device.ChannelStatusReceived += (sender, status) => { lock (channelStatuses) channelStatuses.Add(status); };
                device.OutputsStatusesReceived += (sender, statuses) => outputs = statuses;

                device.ScheduleOverviewStatusRefresh();
                device.ScheduleOutputStatusRefresh();
                // This type has four channels, and channel 3 is disabled, so three channel
                // statuses are all that can arrive. WaitUntil throws a TimeoutException after 10 s
                // if they or the output statuses never come.
                UdsFixture.WaitUntil(() => outputs != null && channelStatuses.Count >= 3);

                // channel 3 is disabled in the simulated configuration, so it is not asked
                Assert.DoesNotContain(channelStatuses, s => s.Channel == 3);
                // Single also proves that channel 0's status arrived only once.
                var first = channelStatuses.Single(s => s.Channel == 0);
                Assert.Equal(123, first.ActualLevel);
                Assert.Equal(LoadType.InductiveLoad, first.DetectedLoadType);
                Assert.Equal(ErrorStatus.MainsFault, first.ErrorStatus);
                // The four output statuses must come in this order, one for each physical output
                // of the simulated device.
                Assert.Equal(new[] { ErrorStatus.MainsFault, ErrorStatus.OverTemperature, ErrorStatus.Shorted, ErrorStatus.NoLoad },
                    outputs.Statuses.Select(s => s.Status).ToArray());
            }
        }

        [Fact]
        public void DetailCommands_AreExecutedAsServiceFramesOnTheFunctionProperty()
        {
            using (var fixture = new UdsFixture(0x4A22))
            {
                var device = fixture.Device;
                // LastFrame holds only the latest frame and is null before the first one. Each
                // command is therefore awaited before the next is sent, or the next frame could
                // replace it before it is seen.
                void Expect(byte[] frame) => UdsFixture.WaitUntil(() => fixture.LastFrame != null && fixture.LastFrame.SequenceEqual(frame));

                // Every frame below reads [0, 3, channel, command, value]. For example, switch is
                // command 1 with value 1 for on and 0 for off, brightness is 2 with the level, the
                // load test is 6, and fault acknowledgement is 7.
                device.SwitchOn(1);
                Expect(new byte[] { 0, 3, 1, 1, 1 });
                device.SwitchOff(1);
                Expect(new byte[] { 0, 3, 1, 1, 0 });
                device.SetBrightness(0, 200);
                Expect(new byte[] { 0, 3, 0, 2, 200 });
                device.TriggerLoadTest(0);
                Expect(new byte[] { 0, 3, 0, 6, 1 });
                device.AcknwoledgeFault(1);
                Expect(new byte[] { 0, 3, 1, 7, 1 });
            }
        }
    }
}
