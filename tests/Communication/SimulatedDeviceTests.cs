/*
 * The simulated device keeps what is written to it until it is reset to its XML defaults.
 */
using System.Linq;
using lanleLor.Base;
using Tests.Extensibility;
using Xunit;

namespace Tests.Communication
{
    /// <summary>
    /// Temperature is read per channel, while Counter is also read by name alone, which returns
    /// what was written on channel 0.
    /// </summary>
    public class SimulatedDeviceTests
    {
        [Fact]
        public void WrittenValuesAreReadBack_PerChannel_UntilResetRestoresTheDefaults()
        {
            var extension = new TestDeviceExtension(new TestBranding());
            extension.OnCreate();
            var device = extension.SimulatedDevice;
            // Single throws if the device info has no property of that name or more than one, so a
            // changed XML fails the test here rather than at a write.
            var temperature = extension.DeviceInfo.Properties.Single(p => p.Name == "Temperature");
            var counter = extension.DeviceInfo.Properties.Single(p => p.Name == "Counter");

            // Only channel 1 of Temperature is written, so channel 0 keeps its default of 21, as
            // checked below.
            device.Write(temperature, 1, new byte[] { 25 });
            device.Write(counter, 0, new byte[] { 1, 2 });
            device.ToggleProgrammingMode();

            // Defaults come back as plain numbers, while written values come back as the byte
            // arrays that were written.
            Assert.Equal(21, device.Read(temperature, 0));
            Assert.Equal(new byte[] { 25 }, device.Read(temperature, 1));
            Assert.Equal(new byte[] { 1, 2 }, device.Read("Counter"));
            // ToggleProgrammingMode turned the mode on from off.
            Assert.True(device.ProgrammingMode);

            device.Reset();

            // The default for channel 1 is 19, not channel 0's 21, so Reset restores per-channel
            // defaults and not one value per property.
            Assert.Equal(19, device.Read(temperature, 1));
            Assert.Equal(300, device.Read("Counter"));
            Assert.False(device.ProgrammingMode);
        }
    }
}
