/*
 * Gives the plug-in description "VCS" whatever the branding mode.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Vcs.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "VCS";
        }
    }
}
