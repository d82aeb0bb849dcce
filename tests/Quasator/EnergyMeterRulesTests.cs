/*
 * Checks two rules of the energy-meter extension without a device: which application versions the
 * extension accepts, and how an output's status byte sets the fields of the status page.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Quasator.Extensions;
using lanleLor.Quasator.ViewModels;
using Tests.Extensibility;
using Xunit;

namespace Tests.Quasator
{
    public class EnergyMeterRulesTests
    {
        /// <summary>
        /// "1.10" is accepted while "1.1" is not, so versions are compared as numbers. Compared as
        /// text, "1.10" would sort before "1.2".
        /// </summary>
        [Theory]
        [InlineData("1.2", true)]
        [InlineData("1.10", true)]
        [InlineData("1.1", false)]
        [InlineData("one", false)]
        public void TheSeSMeter_IsAcceptedFromApplicationVersion12(string applicationVersion, bool accepted)
        {
            var extension = new QuasatorExtension(new TestBranding());

            Assert.Equal(accepted, extension.CheckApplicationVersion(applicationVersion, out var message));
            Assert.Equal(accepted, message == string.Empty);
        }

        /// <summary>
        /// The status byte of an output carries the bits of both generations of the status page.
        /// </summary>
        [Fact]
        public void StatusByte_SetsTheStatusOfEachBitOfBothGenerations()
        {
            // 0x0021 sets bits 0 and 5; four fields read as on because each bit has a field in
            // both generations.
            var status = new StatusByteViewModel { InternalValue = 0x0021 };

            Assert.True(status.NoPhaseConsumes.Status);
            Assert.True(status.SwitchB.Status);
            Assert.False(status.SomePhaseConsumes.Status);
            Assert.True(status.SafetyPriority1.Status);
            Assert.True(status.ActivePowerNegative.Status);
            Assert.False(status.ForcedOperationActive.Status);
            Assert.Equal(Status.Status01, status.SafetyPriority1.ValueForBinding);
            Assert.Equal("No phase consumes", status.NoPhaseConsumes.Caption);
        }
    }
}
