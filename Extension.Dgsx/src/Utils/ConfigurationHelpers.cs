/*
 * Looks up the stored configuration of one slave or group on a given output channel of a DALI
 * device.
 */
using System.Linq;
using Extension.DALI.Model.Configuration;
using Extension.DALI.Model;
using Extension.DALI.Interfaces;
using Extension.DALI.Devices;

namespace Extension.Dgsx.Utils
{
    internal static class ConfigurationHelpers
    {
        public static ConfigurationBase GetItemConfiguration(byte channel, byte itemNumber, ItemType itemType, IDaliDevice daliDevice)
        {
            ConfigurationBase itemConfiguration;
            // Every item type other than Slave, including any other enum member, takes the group
            // branch.
            if (itemType == ItemType.Slave)
            {
                // ElementAt is positional, so channel and itemNumber are zero-based indexes. A
                // value out of range throws ArgumentOutOfRangeException.
                var daliOutput = daliDevice.Outputs.ElementAt<DaliOutput>(channel);
                itemConfiguration = daliOutput.SlavesConfigurations.ElementAt(itemNumber);
            }
            else
            {
                itemConfiguration = daliDevice.Outputs.ElementAt<DaliOutput>(channel).DaliGroups.ElementAt(itemNumber).GroupConfiguration;
            }

            return itemConfiguration;
        }
    }
}
