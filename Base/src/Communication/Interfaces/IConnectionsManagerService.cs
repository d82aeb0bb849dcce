/*
 * Contract for the bus connections the user configured (USB, IP tunnelling, IP routing): the
 * saved list, the one preselected, and the interfaces a scan finds.
 */
using System.Collections.Generic;
using lanleLor.Base;

namespace lanleLor.Communication.Interfaces
{
    public interface IConnectionsManagerService : IConnectionsScanner
    {
        IEnumerable<ConnectionConfiguration> GetConfiguredConnections();

        void SaveConfiguredConnections(IEnumerable<ConnectionConfiguration> connections);

        ConnectionConfiguration GetConnectionConfiguration(string name);

        string GetDefaultConnectionName();

        void SavePreselectedConnection(string name);
    }
}
