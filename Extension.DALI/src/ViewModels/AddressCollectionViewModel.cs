/*
 * Builds the tiles for one output channel of a DALI device. It creates one DeviceAddressViewModel
 * for each ballast slot the device reports per output. It then copies the emergency and slave-mode
 * settings from each slave configuration of that channel onto the matching tile. Null
 * configurations are logged and skipped.
 */
using System.Linq;
using Extension.DALI.Model.Configuration;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using Extension.DALI.Interfaces;

namespace Extension.DALI.ViewModels
{
    public class AddressCollectionViewModel : CollectionViewModelBase<DeviceAddressViewModel>
    {
        public AddressesAndGroupsViewModel Parent { get; }

        public AddressCollectionViewModel(AddressesAndGroupsViewModel parent, IDaliDevice daliDevice, bool addressesCanHaveName)
        {
            Parent = parent;
            // Tiles are added in index order 0 … NumberOfBallastsPerOutput − 1, so a tile's
            // position in the collection equals its address; the loop below relies on this.
            Enumerable.Range(0, daliDevice.NumberOfBallastsPerOutput).ToList().ForEach(i => Add(new DeviceAddressViewModel((byte)i, daliDevice, Parent, addressesCanHaveName)));
            foreach (SlaveConfiguration c in daliDevice.Outputs.ElementAt(parent.Channel).SlavesConfigurations)
            {
                if (c == null)
                {
                    var logger = Logger.GetLogger();
                    logger.LogError("Slave configuration is null.");
                    continue;
                }
                // c.Index is used directly as a position into the tiles just created, so a
                // configuration only reaches a tile whose address matches its index.
                this[c.Index].EmergencyConfiguration = c.EmergencyConfiguration;
                this[c.Index].SlaveModeConfiguration = c.SlaveModeConfiguration;
            }
        }
    }
}
