/*
 * Checks that configured connections survive a save and a reload. Each test copies the program's
 * configuration file into a temporary folder and points its Connections file setting at an XML
 * file beside it. It then saves through ConnectionsManagerService and reads back through a new
 * service over a fresh SettingsManager on the same file. The second test also runs a stored
 * routing connection through its editing view model before saving it again.
 */
using System.IO;
using System.Linq;
using lanleLor.Application;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Application.ViewModels.Connection.Configuration;
using lanleLor.Base;
using lanleLor.Configuration;
using Xunit;

namespace Tests.Application
{
    public class ConnectionsTests
    {
        [Fact]
        public void ConfiguredConnections_AreSavedAndLoaded_WithTheOnePreselected()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsManager(files.ConfigurationFile);
                // The reload below finds the connections only through this setting, so the setting
                // must reach the configuration file itself.
                settings.SetValue("Connections file", Path.Combine(files.Directory, "Connections.xml"));
                var service = new ConnectionsManagerService(settings);
                // Before any save, the list is empty and there is no default, rather than an
                // error.
                Assert.Empty(service.GetConfiguredConnections());
                Assert.Null(service.GetDefaultConnectionName());

                service.SaveConfiguredConnections(new[]
                {
                    new ConnectionConfiguration { Name = "USB interface", Type = ConnectionType.USB, Address = "USB 1" },
                    new ConnectionConfiguration { Name = "Office", Type = ConnectionType.IPTunneling, Address = "192.0.2.10", Port = 3671, PortSpecified = true, NatMode = true, IndividualAddress = "1.1.250" },
                    new ConnectionConfiguration { Name = "Routing", Type = ConnectionType.IPRouting, Address = "224.0.23.12", Port = 3671, PortSpecified = true, NetworkInterface = "eth0" },
                    new ConnectionConfiguration { Name = "Second USB", Type = ConnectionType.USB, Index = 1, IndexSpecified = true }
                });
                // The second call names a connection that is not configured. The assertions below
                // expect it to leave Office as the preselected connection.
                service.SavePreselectedConnection("Office");
                service.SavePreselectedConnection("Not configured");

                // A new SettingsManager rereads the file, so nothing is served from the first
                // service's memory.
                var loaded = new ConnectionsManagerService(new SettingsManager(files.ConfigurationFile));
                // The order in which connections were saved is expected to be kept on reload.
                Assert.Equal(new[] { "USB interface", "Office", "Routing", "Second USB" }, loaded.GetConfiguredConnections().Select(c => c.Name));
                Assert.Equal("Office", loaded.GetDefaultConnectionName());
                var office = loaded.GetConnectionConfiguration("Office");
                Assert.Equal(ConnectionType.IPTunneling, office.Type);
                Assert.Equal("192.0.2.10", office.Address);
                Assert.Equal(3671, office.Port);
                Assert.True(office.NatMode);
                Assert.Equal("1.1.250", office.IndividualAddress);
                Assert.Equal("eth0", loaded.GetConnectionConfiguration("Routing").NetworkInterface);
                Assert.Equal(1, loaded.GetConnectionConfiguration("Second USB").Index);
            }
        }

        [Fact]
        public void StoredRoutingConnection_OpenedForEditingAndSaved_KeepsItsAddressPortAndIndividualAddress()
        {
            using (var files = new ApplicationTestFiles())
            {
                var settings = new SettingsManager(files.ConfigurationFile);
                settings.SetValue("Connections file", Path.Combine(files.Directory, "Connections.xml"));
                var service = new ConnectionsManagerService(settings);
                service.SaveConfiguredConnections(new[]
                {
                    new ConnectionConfiguration { Name = "Routing", Type = ConnectionType.IPRouting, Address = "239.0.0.5", Port = 3700, PortSpecified = true, IndividualAddress = "1.1.254" }
                });

                var routing = service.GetConnectionConfiguration("Routing");
                // The view model is built only for what its constructor does to the configuration
                // it wraps. The values saved next must come out unchanged.
                new IpRoutingConnectionConfigurationViewModel(routing, new ConnectionsDialog());
                service.SaveConfiguredConnections(new[] { routing });

                var saved = new ConnectionsManagerService(new SettingsManager(files.ConfigurationFile)).GetConnectionConfiguration("Routing");
                Assert.Equal("239.0.0.5", saved.Address);
                Assert.Equal(3700, saved.Port);
                Assert.Equal("1.1.254", saved.IndividualAddress);
            }
        }

        /// <summary>
        /// The connections dialog the routing settings report their validation to.
        /// </summary>
        private class ConnectionsDialog : IValidable
        {
            /// <summary>
            /// There is nothing to refresh here: the view model only needs a place to report its
            /// validation.
            /// </summary>
            public void RefreshValidation()
            {
            }
        }
    }
}
