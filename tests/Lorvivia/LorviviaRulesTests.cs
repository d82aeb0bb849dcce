/*
 * Checks three decoders of the split-unit model on fixed raw values: the fan stages from a
 * two-byte DB word, the operating modes from a bitmask, and the status frame written to the
 * device.
 */
using System.Linq;
using Extension.Lorvivia.Model;
using Xunit;

namespace Tests.Lorvivia
{
    public class LorviviaRulesTests
    {
        [Fact]
        public void FanMapping_TakesTheSupportedStagesAndTheirEtsValuesFromTheDbWord()
        {
            var mapping = new FanMapping(new byte[] { 0x32, 0x05 });

            Assert.Equal(new[] { FanStage.Min, FanStage.Med, FanStage.Max }, mapping.SupportedStages.ToArray());
            Assert.False(mapping.CheckIfStageIsSupported(FanStage.Automatic));
            Assert.Equal("Min=1, Med=3, Max=5", mapping.ToString());
        }

        [Fact]
        public void SupportedModes_AreTheBitsOfTheNumberOfOperatingModes()
        {
            var modes = new SupportedModesMapper(0x15);

            // 0x15 is binary 10101, which has three bits set, and three modes are expected.
            Assert.Equal(new[] { OperationMode.Automatic, OperationMode.Cooling, OperationMode.Dry }, modes.SupportedFields.ToArray());
            Assert.False(modes.CheckIfOperationModeIsSupported(OperationMode.Heating));
            Assert.Equal("Automatic, Cooling, Dry", modes.ToString());
        }

        [Fact]
        public void StatusFrame_MarksEveryFieldThatIsNotSetAsUnchanged()
        {
            var status = new Status { OperationMode = OperationMode.Cooling, SwingHorizontal = true };

            // Only the set fields get a value: Cooling as 0x02 in the second byte and horizontal
            // swing as 0x01 in the fifth. All five other bytes carry 0xF0.
            Assert.Equal(new byte[] { 0xF0, 0x02, 0xF0, 0xF0, 0x01, 0xF0, 0xF0 }, status.ToBytes());
        }
    }
}
