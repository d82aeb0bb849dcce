/*
 * The DALI rules the gateway tabs rest on: decoding the gateway's answers (ballast bit maps, names,
 * levels) and refusing a short one, the switch mask and dimming mode codes it is sent, the binary
 * search for a ballast, the level to percent conversion and the level box's typed input.
 */
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Controls;
using Extension.DALI.Devices;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;
using Xunit;

namespace Tests.Dali
{
    public class DaliRulesTests
    {
        [Fact]
        public void BallastBitMap_IsReadMostSignificantBitFirst_AndAShortAnswerHoldsNoBallast()
        {
            var answer = new CommunicationEvent(1, new byte[] { 0x02, 1, 0b1010_0000, 0, 0, 0, 0, 0, 0, 0b0000_0001 });

            Assert.Equal(new[] { 0, 2, 63 }, answer.UsedDevicesIds);
            Assert.True(answer.UsedDevices[2]);
            Assert.False(answer.UsedDevices[1]);
            Assert.Empty(new CommunicationEvent(1, new byte[] { 0x02, 1 }).UsedDevicesIds);
        }

        [Fact]
        public void ItemAnswers_CarryGroupFlagAndIndexInTheirThirdByte()
        {
            var name = new NameReadEventArgs(new byte[] { 0xF4, 1, 0x83, (byte)'H', (byte)'a', (byte)'l', (byte)'l', 0, 0, 0 });
            Assert.Equal(GroupOrDevice.Group, name.GroupOrDevice);
            Assert.Equal(3, name.Index);
            Assert.Equal("Hall", name.Name);

            var levels = LevelsEventsArgs.CreateForNewDaliDevices(new byte[] { 0x8B, 1, 0x07, 10, 20 });
            Assert.Equal(GroupOrDevice.Device, levels.GroupOrDevice);
            Assert.Equal(7, levels.Offset);
            Assert.Equal(new byte[] { 10, 20 }, levels.Levels);
        }

        /// <summary>
        /// An answer the gateway gives short (its header and channel only) is refused as its operation's error,
        /// not reported to the user as a failure of the program, and its data reach no model: the DGS/x ballasts
        /// in use stay as read when connecting.
        /// </summary>
        [Fact]
        public void AShortAnswer_IsRefused_WithoutAnApplicationError_AndLeavesTheModelAsItWas()
        {
            using (var fixture = new Dgs.GatewayFixture(0xA09A))
            {
                var dali = (DaliDevice)fixture.Device;
                var read = dali.CreateReadUsedAddresses(0);
                fixture.Extension.SimulatedDevice.Write(new DeviceInfoProperty { Name = read.Name }, 0, new byte[] { 0x02, 0 });

                Assert.Equal(ExecutionResult.Error, fixture.Controller.ScheduleAndWaitUntilExecuted(read, Priority.High));
                Assert.Equal(60, dali.Outputs.First().UsedAddresses.UsedDevicesIds.Count);
                Assert.Empty(fixture.ErrorManager.ApplicationErrors);
            }
        }

        [Fact]
        public void SwitchMask_SetsOneBitPerBallast_LeastSignificantBitFirst()
        {
            var mask = new BallastMaskEncoder().Encode(3, 9);

            Assert.Equal(8, mask.Length);
            Assert.Equal(0b1111_1000, mask[0]);
            Assert.Equal(0b0000_0011, mask[1]);
            Assert.True(mask.Skip(2).All(b => b == 0));
        }

        [Fact]
        public void DimmingModeCode_PutsFadeTimeLowFlashingPeriodHigh_AndFlagsBlinking()
        {
            Assert.Equal(5 | 16 | (2 << 6), DaliConverters.GetDimmingMode(5, DimmingMode.Blinking, 2));
            Assert.Equal(5 | (2 << 6), DaliConverters.GetDimmingMode(5, DimmingMode.Dimming, 2));
        }

        [Fact]
        public void BinarySearch_HalvesTheRange_AndMovesToTheOtherHalfWhenTheBallastWasNotLit()
        {
            var search = new BinarySearchAlgorithm(64);

            search.ExecuteStep(true);
            Assert.Equal((0, 31), (search.CurrentStep.Lower, search.CurrentStep.Upper));

            search.ExecuteStep(false);
            Assert.Equal((32, 47), (search.CurrentStep.Lower, search.CurrentStep.Upper));
        }

        [Fact]
        public void LevelsConvertToPercentsAndBack()
        {
            Assert.Equal(100, ((byte)255).ToPercents());
            Assert.Equal(128, ((byte)50).FromPercents());
            Assert.Equal(255, ((byte)120).FromPercents());
            Assert.Equal("50%", ((byte)127).RenderToPercents(254));
        }

        [Fact]
        public void LevelBox_IgnoresALoneMinusOrAnEmptyPercent_AndKeepsItsLevel()
        {
            var box = new PercentsUpDownViewModel(1);
            box.Confirm.Execute("100");

            box.Confirm.Execute("-");
            box.Confirm.Execute("%");
            box.Confirm.Execute("100 (%)");

            Assert.Equal(100, box.Value);
            Assert.Equal("100 (39%)", box.Text);
        }
    }
}
