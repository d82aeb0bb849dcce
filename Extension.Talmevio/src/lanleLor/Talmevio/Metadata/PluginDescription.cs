/*
 * Supplies the plug-in's two brand-specific display descriptions through its description
 * interface.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Talmevio.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string DRAVEVIOPluginDescription => "LR/S i-bus® Tool";

        public string MELMENEXPluginDescription => "6197 i-bus® Tool";
    }
}
