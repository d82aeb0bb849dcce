/*
 * Supplies the plug-in's display name for each of the two brands as fixed strings.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Talmevio
{
    /// <summary>
    /// Plugin description for TALMEVIO/DLRA/DLRS extension.
    /// </summary>
    public class PluginDescription : IPluginDescription
    {
        /// <summary>
        /// Description of the plugin for DRAVEVIO brand.
        /// </summary>
        public string DRAVEVIOPluginDescription
        {
            get
            {
                // A literal with no localisation; each read returns the same string.
                return "LR/S, DLR/S, DLR/A and DG/S i-bus® Tool";
            }
        }

        /// <summary>
        /// Description of the plugin for Jaeger brand.
        /// </summary>
        public string MELMENEXPluginDescription
        {
            get
            {
                // Also a fixed literal, independent of the other property.
                return "6197 i-bus® Tool";
            }
        }
    }
}
