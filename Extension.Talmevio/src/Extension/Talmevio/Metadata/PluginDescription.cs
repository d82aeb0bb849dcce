/*
 * Gives the plugin description, naming 6197 under custom branding and LR/S otherwise.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Talmevio.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return mode == BrandingMode.Custom ? "6197 i-bus® Tool" : "LR/S i-bus® Tool";
        }
    }
}
