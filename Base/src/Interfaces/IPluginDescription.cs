/*
 * Describes a plug-in assembly for the branding it is shown under.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IPluginDescription
    {
        string GetPluginDescription(BrandingMode mode);
    }
}
