/*
 * Supplies the plug-in's display name as a fixed string, ignoring the branding mode passed in.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Wss
{
    public class PluginDescription : IPluginDescription
    {
        /// <summary>
        /// Pobiera opis wtyczki
        /// </summary>
        public string GetPluginDescription(BrandingMode mode)
        {
            return "WS/S i-bus® Tool";
        }
    }
}
