/*
 * Supplies the plugin's description text: one string for the MELMENEX branding and another for
 * every other mode.
 */
using System.Reflection;
using lanleLor.Base.Interfaces;

namespace Extension.Dgs.Metadata
{
    [Obfuscation]
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            if (mode == BrandingMode.MELMENEX)
            {
                return "6197 i-bus® Tool";
            }
            return "DG/S i-bus® Tool";
        }
    }
}
