/*
 * Group configuration; all parsing of the channel, index and configuration byte happens in the
 * base class.
 */
namespace Extension.DALI.Model.Configuration
{
    public class GroupConfiguration : ConfigurationBase
    {
        public GroupConfiguration(byte channel, byte itemIndex, byte configurationByte)
            : base(channel, itemIndex, configurationByte)
        {
        }
    }
}
