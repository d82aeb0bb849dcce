/*
 * One UDP client per local end point, created at the first request and shared by the discoverers
 * of a search; ReleaseAll closes them.
 */
using System.Collections.Generic;
using System.Net;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils.Pool;

namespace lanleLor.Ip.Communication
{
    public class UdpClientsPool : IResourcesPool<IPEndPoint, IUdpCustomClient>
    {
        private readonly Dictionary<IPEndPoint, IUdpCustomClient> _clients = new Dictionary<IPEndPoint, IUdpCustomClient>();
        private readonly object _lock = new object();

        public IUdpCustomClient Get(IPEndPoint key)
        {
            lock (_lock)
            {
                if (!_clients.TryGetValue(key, out var client))
                {
                    client = new UdpCustomClient(key);
                    _clients[key] = client;
                }
                return client;
            }
        }

        public void ReleaseAll()
        {
            lock (_lock)
            {
                foreach (var client in _clients.Values)
                {
                    client.Dispose();
                }
                _clients.Clear();
            }
        }
    }
}
