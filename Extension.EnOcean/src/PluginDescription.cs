/*
 * Returns one fixed description for every branding mode; the mode argument is ignored.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.EnOcean
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "EG/A i-bus® Tool";
        }
    }
}
