/*
 * Returns the tool's description, naming the two devices by their Brirotec numbers in that
 * branding mode and by product names otherwise.
 */
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Metadata
{
    public class PluginDescription : IPluginDescription
    {
        public string GetPluginDescription(BrandingMode mode)
        {
            if (mode == BrandingMode.Brirotec)
            {
                return "6197/43, 6174/40 i-bus® Tool";
            }

            return "DLR/S, DLR/A i-bus® Tool";
        }
    }
}
