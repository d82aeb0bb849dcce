/*
 * The rules the line settings rest on: a configuration byte's two-bit fields (11 filter,
 * 01 forward, 10 block), the repeat flags, the broadcast lock bit and the confirmation bits.
 */
using lanleLor.Base;
using lanleLor.Calrono.Models;
using Xunit;

namespace Tests.Calrono
{
    public class CalronoRulesTests
    {
        [Fact]
        public void GroupConfigurationByte_GivesEachRangeFilterForwardOrBlock_AndTheRepeatFlag()
        {
            // Traced as the assertions read it: bits 1-0 are 11, so range 0 to 13 filters; bits
            // 3-2 are 10, so range 14 to 31 blocks; bit 4 is set, so group transmission errors are
            // repeated.
            var configuration = new CalronoLineConfiguration(0b0001_1011);

            Assert.Equal(Status.On, configuration.GroupTelegrams0To13Filter);
            Assert.Equal(Status.Off, configuration.GroupTelegrams0To13Route);
            Assert.Equal(Status.Off, configuration.GroupTelegrams0To13Block);
            Assert.Equal(Status.On, configuration.GroupTelegrams14To31Block);
            Assert.Equal(Status.Off, configuration.GroupTelegrams14To31Filter);
            Assert.Equal(Status.On, configuration.RepeatGroupTransmissionErrors);
        }

        [Fact]
        public void IndividualConfigurationByte_GivesPaFilter_BroadcastLock_RepeatFlags_AndConfirmationMode()
        {
            // The same constructor decodes the individual-address and broadcast settings, so one
            // byte value has to satisfy every expectation below at once, down to the confirmation
            // mode name.
            var configuration = new CalronoLineConfiguration(0b0101_1110);

            Assert.Equal(Status.On, configuration.PhysicalAddressFilterSettingsBlock);
            Assert.Equal(Status.Off, configuration.PhysicalAddressFilterSettingsFilter);
            Assert.Equal(Status.On, configuration.RepeatPaTransmissionErrors);
            Assert.Equal(Status.On, configuration.BroadcastFilterSettingsBlock);
            Assert.Equal(Status.Off, configuration.BroadcastFilterSettingsRoute);
            Assert.Equal(Status.On, configuration.RepeatBroadcastTransmissionErrors);
            Assert.Equal("TelegramConfirmationMode2", configuration.TelegramConfirmationMode);
        }
    }
}
