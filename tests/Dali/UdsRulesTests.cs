/*
 * The UD/S answers the tabs rest on: a channel's runtime status, the device configuration that
 * assigns the physical outputs to channels, and the output statuses.
 */
using System.Linq;
using Extension.Uds.Model;
using Xunit;

namespace Tests.Dali
{
    public class UdsRulesTests
    {
        [Fact]
        public void ChannelStatus_SplitsLoadTypeAndForcedBit_AndIgnoresShortAnswers()
        {
            // The channel is byte 1 (2), and the level is byte 3 (80). The load type and the
            // forced bit both come from byte 2 (0x0A), and the error status comes from byte 4.
            var status = new ChannelStatus(new byte[] { 5, 2, 0x0A, 80, 9 });

            Assert.Equal(2, status.Channel);
            Assert.Equal(LoadType.LedAndRcLoad, status.DetectedLoadType);
            Assert.True(status.ForcedOperation);
            Assert.Equal(80, status.ActualLevel);
            Assert.Equal(ErrorStatus.Overloaded, status.ErrorStatus);
            // A three-byte answer has no error byte, so NoError is reported instead of a failure.
            Assert.Equal(ErrorStatus.NoError, new ChannelStatus(new byte[] { 5, 2, 0x0A }).ErrorStatus);
        }

        [Fact]
        public void DeviceConfiguration_AssignsEachOutputToTheChannelOfItsLowestBit()
        {
            // From byte 3 on, each byte is an output's channel bit mask. Output 0 has 0b01 and
            // goes to channel 0. Output 1 has 0b10 and goes to channel 1. Output 2 has 0b11, whose
            // lowest bit is channel 0. Output 3 has mask 0 and so belongs to no channel.
            var configuration = new DeviceConfiguration(new byte[] { 1, 2, 4, 0b01, 0b10, 0b11, 0 });

            Assert.Equal(new byte[] { 0, 2 }, configuration.ChannelConfigurations[0].AssignedPhysicalOutputs);
            Assert.Equal(new byte[] { 1 }, configuration.ChannelConfigurations[1].AssignedPhysicalOutputs);
            Assert.False(configuration.FindChannelPhysicalOutputIsAssignedTo(3, out _));

            // A channel's own answer is filled in afterwards and sets that channel's enabled flag,
            // forced operation and load type.
            configuration.FillChannelConfiguration(1, new byte[] { 2, 1, 0x81, 3, 0, 0 });
            Assert.True(configuration.ChannelConfigurations[1].IsChannelEnabled);
            Assert.True(configuration.ChannelConfigurations[1].ForcedOperationEnabled);
            Assert.Equal(LoadType.Tungsten, configuration.ChannelConfigurations[1].LoadTypeInEts);
        }

        [Fact]
        public void OutputsStatuses_TakesAsManyStatusesAsTheAnswerCountsOutputs()
        {
            // Byte 1 gives a count of two outputs, so only the statuses 7 and 0 are taken and the
            // trailing 5 is ignored. An answer without a count byte gives no statuses.
            var statuses = new OutputsStatuses(new byte[] { 8, 2, 7, 0, 5 });

            Assert.Equal(new[] { ErrorStatus.LoadBreak, ErrorStatus.NoError }, statuses.Statuses.Select(s => s.Status).ToArray());
            Assert.Empty(new OutputsStatuses(new byte[] { 8 }).Statuses);
        }
    }
}
