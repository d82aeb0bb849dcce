/*
 * Lists the simulated device of each loaded extension, grouped by product range; a device is
 * named by its address (its product line), which connecting to it takes. The list is rebuilt in
 * place on every registration, so views made over it before the extensions were loaded show the
 * devices on their next refresh.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;

namespace lanleLor.Application.lanleLorObjects
{
    public class RegisteredSimulatedDevices : IRegisteredSimulatedDevices
    {
        private readonly List<SimulatedDevicesGroup> _simulatedDevicesGroups = new List<SimulatedDevicesGroup>();

        public IEnumerable<SimulatedDevicesGroup> SimulatedDevicesGroups => _simulatedDevicesGroups;

        public void RegisterSimulatedDevices(IEnumerable<IExtension> extensions)
        {
            var groups = extensions.Select(extension => extension.SimulatedDevice)
                                   .Where(device => device?.Address != null)
                                   .GroupBy(device => device.ProductRange ?? string.Empty)
                                   .Select(group => new SimulatedDevicesGroup(group.Key, group.Select(device => device.Address).Distinct().OrderBy(address => address).ToList()))
                                   .ToList();
            lock (_simulatedDevicesGroups)
            {
                _simulatedDevicesGroups.Clear();
                _simulatedDevicesGroups.AddRange(groups);
            }
        }
    }
}
