/*
 * Runs the extensions manager against the test assembly's folder, where it discovers
 * TestDeviceExtension. The test then follows that one extension from discovery, through matching
 * by device type, to unloading.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;
using Xunit;

namespace Tests.Extensibility
{
    public class ExtensionsManagerTests
    {
        internal static ExtensionsManager CreateManager(IContainer container)
        {
            // The test assembly's own directory serves as the program folder that the manager
            // scans.
            var testAssemblyDirectory = Path.GetDirectoryName(new Uri(typeof(TestDeviceExtension).Assembly.CodeBase).LocalPath);
            return new ExtensionsManager(container, new TestBranding(), testAssemblyDirectory);
        }

        [Fact]
        public void LoadExtensions_FindsTheExtensionClassInTheProgramFolder_AndMatchesItByDeviceType()
        {
            var manager = CreateManager(new ContainerBuilder().Build());
            var runAfterLoading = false;
            // Before loading, the check reports false and holds the callback back; LoadExtensions
            // then runs it.
            Assert.False(manager.CheckIfAllExtensionsAreLoaded(() => runAfterLoading = true));
            IExtension announced = null;
            manager.ExtensionLoaded += (sender, extension) => announced = extension;

            manager.LoadExtensions();

            Assert.True(runAfterLoading);
            Assert.True(manager.CheckIfAllExtensionsAreLoaded(null));
            var found = manager.LoadedExtensions.OfType<TestDeviceExtension>().Single();
            Assert.Equal(TestDeviceExtension.TestDeviceType, found.DeviceInfo.DeviceType);
            Assert.Equal(3, found.DeviceInfo.Properties.Length);

            // An unknown device type returns null and leaves no current extension.
            Assert.Null(manager.SetMatchingExtension(0x1234));
            Assert.Null(manager.CurrentlyLoadedExtension);

            Assert.Same(found, manager.SetMatchingExtension(TestDeviceExtension.TestDeviceType));
            Assert.Same(found, manager.CurrentlyLoadedExtension);
            Assert.Same(found, announced);

            // Unloading raises ExtensionLoaded again with null, which clears announced.
            manager.UnloadCurrentlyLoadedExtension();
            Assert.Null(manager.CurrentlyLoadedExtension);
            Assert.Null(announced);
        }
    }
}
