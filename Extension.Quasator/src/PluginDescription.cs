using lanleLor.Base.Interfaces;

///<summary>
///  Root Name space of mireren tool
///</summary>
namespace lanleLor.Quasator
{
    /// <summary>
    /// Plugin description class
    /// </summary>
    public class PluginDescription : IPluginDescription
    {
        /// <summary>
        /// this method returns the descriptio based on branding mode
        /// </summary>
        /// <param name="mode">mode of branding</param>
        /// <returns></returns>
        public string GetPluginDescription(BrandingMode mode)
        {
            return mode == BrandingMode.OEM ? "6194/19 and 6198/19 i-bus® Tool" : "SE/S and EM/S i-bus® Tool";
        }
    }
}
