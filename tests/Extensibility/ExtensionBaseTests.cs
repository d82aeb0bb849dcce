/*
 * Exercises the plug-in base class through TestDeviceExtension: the answers of its simulated
 * device, the minimum application version check, and the lifecycle Initialize,
 * LoadVersionDependantProperties, Load and Unload. Each test builds its own extension with
 * TestBranding, so no state passes between tests.
 */
using System;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Extensibility;
using Xunit;

namespace Tests.Extensibility
{
    public class ExtensionBaseTests
    {
        [Fact]
        public void SimulatedDevice_AnswersFromTheEmbeddedSimulationXml_AndWithItsApplicationObject()
        {
            // OnCreate is what loads SimulatedDevice from the embedded simulation resource and
            // initializes it with the device description, so it must run before the device is
            // read.
            var extension = new TestDeviceExtension(new TestBranding());
            extension.OnCreate();
            extension.InitializeSimulationMode();
            var device = extension.SimulatedDevice;

            var temperature = extension.DeviceInfo.Properties.Single(p => p.Name == "Temperature");
            Assert.Equal(21, device.Read(temperature, 0));
            Assert.Equal(19, device.Read(temperature, 1));
            Assert.Equal(300, device.Read("Counter"));
            Assert.Equal(new byte[] { 0, 2, 17, 34 }, device.Read("SerialNumber"));
            Assert.Equal("TD/S 2.1", device.Address);

            // The application object carries 0xA0F1, the same value as TestDeviceType, and
            // GetApplicationVersion is expected to report 1.2 from it, which is the minimum the
            // extension's constructor names.
            var applicationObject = (byte[])device.Read(ExtensionBase.ApplicationPropertyName);
            Assert.Equal(new byte[] { 0x00, 0x02, 0xA0, 0xF1, 0x12 }, applicationObject);
            Assert.Equal("1.2", ExtensionBase.GetApplicationVersion(applicationObject));
        }

        /// <summary>
        /// The minimum is 1.2, set in the constructor. Because 1.10 is accepted, components compare
        /// as numbers, not as text, and an unparsable string is refused. A message comes back
        /// exactly when the version is refused.
        /// </summary>
        [Theory]
        [InlineData("1.2", true)]
        [InlineData("1.10", true)]
        [InlineData("2.0", true)]
        [InlineData("1.1", false)]
        [InlineData("0.15", false)]
        [InlineData("-", false)]
        public void CheckApplicationVersion_AcceptsTheMinimumVersionAndNewer(string applicationVersion, bool accepted)
        {
            var extension = new TestDeviceExtension(new TestBranding());

            Assert.Equal(accepted, extension.CheckApplicationVersion(applicationVersion, out var message));
            Assert.Equal(accepted, string.IsNullOrEmpty(message));
        }

        [Fact]
        public void Initialize_BeginsTheScopeWithTheModule_AndVersionDependantPropertiesFollowTheFirmware()
        {
            var extension = new TestDeviceExtension(new TestBranding());
            var initialized = false;
            extension.ExtensionInitialized += (sender, args) => initialized = true;

            // The context wraps an empty container, yet TestDeviceModel still resolves, because
            // Initialize begins the lifetime scope with the extension's own module.
            extension.Initialize(new lanleLorContext(new ContainerBuilder().Build()), "1.2");
            extension.LoadVersionDependantProperties(new Version(1, 2));
            extension.Load();

            Assert.True(initialized);
            // Assert.Same shows that the scope hands the model the extension's own DeviceInfo and
            // instance.
            Assert.Same(extension.DeviceInfo, extension.LoadedDevice.DeviceInfo);
            Assert.Same(extension, extension.LoadedDevice.Extension);
            Assert.DoesNotContain(extension.DeviceInfo.Properties, p => p.Name == "Scenes");
            Assert.Equal(new[] { "Temperature" }, extension.GetOperationRequestsToBeExecutedAfterConnecting().Select(r => r.DeviceInfoProperty.Name));
            Assert.Equal(new[] { "Counter" }, extension.GetRefreshableOperationsToLoadedInitially().Select(r => r.DeviceInfoProperty.Name));

            // Loading for firmware 1.3 adds the Scenes property that 1.2 lacks, so the property
            // set follows the last version passed in.
            extension.LoadVersionDependantProperties(new Version(1, 3));
            Assert.Contains(extension.DeviceInfo.Properties, p => p.Name == "Scenes");

            // Unload disposes the lifetime scope, and any later resolve throws.
            extension.Unload(null);
            Assert.Throws<ObjectDisposedException>(() => extension.LifetimeScope.Resolve<TestDeviceModel>());
        }
    }
}
