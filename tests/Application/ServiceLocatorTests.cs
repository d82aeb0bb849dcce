/*
 * Configures the program's global container through ServiceLocator with a settings manager over a
 * temporary configuration file and a test branding, then resolves the services the main window
 * uses to check how they are registered. Instances passed in come back unchanged, one object
 * serves both a concrete type and its interface, and state set through one service is visible
 * through another.
 */
using System.Linq;
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Interfaces;
using lanleLor.Configuration;
using lanleLor.Extensibility;
using lanleLor.Update;
using Tests.Core;
using Tests.Extensibility;
using Xunit;

namespace Tests.Application
{
    public class ServiceLocatorTests
    {
        /// <summary>
        /// Building the container loads every registered type, the panels' WPF types among them,
        /// so this runs where WPF is (Windows).
        /// </summary>
        [WindowsPresentationFact]
        public void Container_BuildsAtStart_AndResolvesTheServicesTheMainWindowRestsOn()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsManager(files.ConfigurationFile);
                var branding = new TestBranding();

                // Context is read only after Configure, so the container checked here is the one
                // built from these two instances.
                ServiceLocator.Configure(settings, branding);
                var container = ServiceLocator.Context;

                Assert.Same(settings, container.Resolve<ISettingsManager>());
                Assert.Same(branding, container.Resolve<IBranding>());
                var extensionsManager = container.Resolve<ExtensionsManager>();
                // The concrete and interface resolutions return the same object, so extensions
                // loaded through one are the ones the other sees.
                Assert.Same(extensionsManager, container.Resolve<IExtensionsManager>());
                extensionsManager.LoadExtensions();
                Assert.Contains(extensionsManager.LoadedExtensions, extension => extension is TestDeviceExtension);

                var communication = container.Resolve<ICommunication>();
                var simulationMode = container.Resolve<ISimulationMode>();
                // Enabling through ISimulationMode shows up on ICommunication, so the two services
                // are linked rather than independent.
                simulationMode.Enable();
                Assert.True(communication.SimulationEnabled);
                Assert.NotNull(container.Resolve<ICommunicationController>());
                Assert.Same(container.Resolve<IConnectionsManagerService>(), container.Resolve<IConnectionsScanner>());
                Assert.NotNull(container.Resolve<IUpdateManager>());
                // TrimEnd removes trailing slashes from the configured location only, so a
                // location ending in '/' still matches the branding's value without one.
                Assert.Equal(branding.UpdateSource, container.Resolve<IUpdateConfiguration>().SourceLocation.TrimEnd('/'));
                Assert.Equal(new[] { "en-US", "de-DE" }, container.Resolve<lanleLor.Application.ILocalization>().AvailableCultures.Select(c => c.Name));
            }
        }
    }
}
