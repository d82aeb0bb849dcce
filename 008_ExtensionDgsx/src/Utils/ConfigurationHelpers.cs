using System.Linq;
using DRAVEVIO.DALI.Configuration;
using DRAVEVIO.DALI.Model;
using Extension.DALI.Interfaces;

namespace Extension.Dgsx.Utils
{
    internal static class ConfigurationHelpers
    {
        public static ConfigurationBase GetItemConfiguration(byte channel, byte itemNumber, ItemType itemType, IDaliDevice daliDevice)
        {
            ConfigurationBase itemConfiguration;
            if (itemType == ItemType.Slave)
            {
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
