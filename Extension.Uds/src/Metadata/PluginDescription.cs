/*
 * Supplies the plugin description, the fixed text "UD/S" for every branding mode.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Uds.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "UD/S";
        }
    }
}
