/*
 * The rules the gateway's views rest on: the 12-byte device-information record and the
 * signal-strength percentage.
 */
using lanleLor.EnOcean.Model;
using lanleLor.EnOcean.ViewModels;
using Xunit;

namespace Tests.EnOcean
{
    /// <summary>
    /// Both rules are checked on plain view-model objects, without a gateway or communication.
    /// </summary>
    public class EnOceanRulesTests
    {
        [Fact]
        public void DeviceInfoRecord_IsDecodedFromItsFixedPositions_WithTheDateInDeviceOrder()
        {
            var info = new DeviceInfoViewModel();

            // Bytes 1 to 3 give 32, 8 and 12, the last byte gives 40, and the date is read from
            // bytes 8, 9, 10 then 7, 6, 5: 1-2-3 and 4:5:6.
            info.SetData(new byte[] { 0, 32, 8, 12, 2, 6, 5, 4, 1, 2, 3, 40 });

            Assert.Equal(32, info.NumberOfRxChannels);
            Assert.Equal(8, info.NumberOfTxChannels);
            Assert.Equal(12, info.NumberOfDeviceNodes);
            Assert.False(info.ConfigurationIsValid);
            Assert.Equal("01-02-03 04:05:06", info.LastConfigurationDownload);
            Assert.Equal(40, info.NumberOfCommunicationObjects);
        }

        /// <summary>
        /// -68 lies halfway between -96 and -40, a 56-step span, so it renders as 50.0%; each
        /// result shows one decimal place.
        /// </summary>
        [Theory]
        [InlineData(-40, "100.0%")]
        [InlineData(-68, "50.0%")]
        [InlineData(-96, "0.0%")]
        public void SignalStrength_IsRenderedLinearlyFromMinus96ToMinus40(int strength, string rendered)
        {
            Assert.Equal(rendered, new SignalStrengthRenderer().RenderSignalStrength(strength));
        }
    }
}
