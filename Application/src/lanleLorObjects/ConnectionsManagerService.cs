/*
 * Keeps the bus connections the user configured in an XML file (the "Connections file" setting,
 * relative to the program's folder unless rooted) and finds the interfaces and devices a scan
 * reaches through the bus host. The preselected connection is the one saved with IsSelected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Knx.Falcon;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Communication.Interfaces;
using lanleLor.Configuration;

namespace lanleLor.Application.lanleLorObjects
{
    /// <summary>
    /// Keeps the configured connections as one XML list under a "Connections" root. Every query
    /// reads the file again, and every save rewrites the whole file. Marking the preselected
    /// connection sets IsSelected on exactly the chosen name and saves again. Interface discovery
    /// runs on the thread pool. ScanAddresses opens a bus through the given interface and probes
    /// each device number on one line in turn.
    /// </summary>
    public class ConnectionsManagerService : IConnectionsManagerService
    {
        private const string ConnectionsFileKey = "Connections file";

        /// <summary>
        /// The root name has to match the files already written; with another root, deserializing
        /// throws InvalidOperationException and the stored connections read as an empty list.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<ConnectionConfiguration>), new XmlRootAttribute("Connections"));

        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Serializes file reads and writes within this instance; each public call takes the lock
        /// on its own.
        /// </summary>
        private readonly object _lock = new object();

        public ConnectionsManagerService(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        private string ConnectionsFile
        {
            get
            {
                // An empty setting falls back to Connections.xml in the program's folder. A
                // relative value such as conf\c.xml becomes the program's folder plus conf\c.xml,
                // and a rooted path is used as it is.
                var file = _settingsManager.GetValue<string>(ConnectionsFileKey);
                if (string.IsNullOrEmpty(file))
                    file = "Connections.xml";
                return Path.IsPathRooted(file) ? file : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            }
        }

        #region IConnectionsManagerService

        public IEnumerable<ConnectionConfiguration> GetConfiguredConnections()
        {
            lock (_lock)
            {
                var file = ConnectionsFile;
                // A missing file means no connections are configured yet, so the result is an
                // empty list rather than an error.
                if (!File.Exists(file))
                    return new List<ConnectionConfiguration>();
                try
                {
                    using (var stream = File.OpenRead(file))
                    {
                        // XmlSerializer wraps malformed XML in InvalidOperationException, which is
                        // caught below. Other failures, such as an I/O error while opening the
                        // file, reach the caller.
                        return (List<ConnectionConfiguration>)Serializer.Deserialize(stream);
                    }
                }
                catch (InvalidOperationException exception)
                {
                    Logger.GetLogger().LogError(exception, "Connections file {0} cannot be read", file);
                    return new List<ConnectionConfiguration>();
                }
            }
        }

        public void SaveConfiguredConnections(IEnumerable<ConnectionConfiguration> connections)
        {
            lock (_lock)
            {
                // The input is enumerated before File.Create truncates the file, so a lazy
                // sequence is fully read before the old content is gone.
                var list = connections.ToList();
                using (var stream = File.Create(ConnectionsFile))
                {
                    Serializer.Serialize(stream, list);
                }
            }
        }

        public ConnectionConfiguration GetConnectionConfiguration(string name)
        {
            // Reads the file on every call; names match exactly and case-sensitively, and the
            // result is null when no connection has that name.
            return GetConfiguredConnections().FirstOrDefault(connection => connection.Name == name);
        }

        public string GetDefaultConnectionName()
        {
            var connections = GetConfiguredConnections().ToList();
            // A connection marked IsSelected wins (the first one if several are marked), otherwise
            // the first connection is used; an empty file gives null.
            return (connections.FirstOrDefault(connection => connection.IsSelected) ?? connections.FirstOrDefault())?.Name;
        }

        public void SavePreselectedConnection(string name)
        {
            var connections = GetConfiguredConnections().ToList();
            // An unknown name leaves the file untouched; without this check, every flag would be
            // cleared.
            if (connections.All(connection => connection.Name != name))
                return;
            foreach (var connection in connections)
            {
                // Every connection with that name becomes selected, so duplicate names are all
                // marked.
                connection.IsSelected = connection.Name == name;
            }
            SaveConfiguredConnections(connections);
        }

        #endregion

        #region IConnectionsScanner

        /// <summary>
        /// The KNXnet/IP tunnelling interfaces the bus host finds on the network.
        /// </summary>
        public Task<List<ConnectionInterface>> GetAvailableIpDevicesAsync()
        {
            // Index is the position in the discovery result; Name is the discovered parameters'
            // ToString text.
            return Task.Run(() => KnxInterfaceDiscovery.FindIpInterfaces()
                                                       .Select((parameters, index) => new ConnectionInterface
                                                       {
                                                           Type = ConnectionType.IPTunneling,
                                                           Name = parameters.ToString(),
                                                           Address = parameters.HostAddress,
                                                           Port = parameters.Port,
                                                           Index = index
                                                       })
                                                       .ToList());
        }

        /// <summary>
        /// The USB interfaces the bus host finds on this machine.
        /// </summary>
        public Task<List<ConnectionInterface>> GetAvailableUsbDevicesAsync()
        {
            return Task.Run(() => KnxInterfaceDiscovery.FindUsbInterfaces()
                                                       .Select((parameters, index) => new ConnectionInterface
                                                       {
                                                           Type = ConnectionType.USB,
                                                           Name = parameters.DeviceName,
                                                           Address = parameters.DeviceName,
                                                           Index = index
                                                       })
                                                       .ToList());
        }

        /// <summary>
        /// The individual addresses of the line behind the interface (that of its configured
        /// address, else 1.1) whose devices answer; none when the bus cannot be opened.
        /// </summary>
        public IEnumerable<string> ScanAddresses(IConnectionInterface connectionInterface)
        {
            var line = LineOf((connectionInterface as ConnectionConfiguration)?.IndividualAddress);
            var found = new List<string>();
            using (var bus = new KnxBus($"{connectionInterface?.Type} {connectionInterface?.Name} {connectionInterface?.Address}"))
            {
                try
                {
                    // When the bus cannot be opened, the warning is logged and the empty list is
                    // returned.
                    bus.Connect();
                }
                catch (ConnectorException exception)
                {
                    Logger.GetLogger().LogWarning("Scan not possible: {0}", exception.Message);
                    return found;
                }

                // Probes device numbers 1 to 255 one after another, so device 0 is never probed
                // and a full scan waits on each address in turn.
                for (var device = 1; device <= 255; device++)
                {
                    var address = $"{line}.{device}";
                    try
                    {
                        // Only InvalidOperationException counts as "no device here"; any other
                        // exception leaves the method, and the using block still disposes the bus.
                        bus.ReadProgrammingMode(address);
                        found.Add(address);
                    }
                    catch (InvalidOperationException)
                    {
                        // No device answers at this address.
                    }
                }
            }
            return found;
        }

        private static string LineOf(string individualAddress)
        {
            var parts = (individualAddress ?? string.Empty).Split('.');
            // Takes the first two parts of a three-part address, e.g. 15.3.20 gives 15.3; null,
            // empty or other shapes give 1.1, and the parts are not checked to be numbers.
            return parts.Length == 3 ? $"{parts[0]}.{parts[1]}" : "1.1";
        }

        #endregion
    }
}
