/*
 * Exported through MEF, it returns one fixed description whatever branding mode is passed.
 */
using System.ComponentModel.Composition;
using lanleLor.Base.Interfaces;

namespace Extension.Dgns.Metadata
{
    [Export(typeof(IPluginDescription))]
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            return "DGN/S i-bus® Tool";
        }
    }
}
