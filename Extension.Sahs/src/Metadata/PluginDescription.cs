/*
 * Supplies the plugin description text, the same whatever branding mode is passed.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "SAH/S i-bus® Tool";
        }
    }
}
