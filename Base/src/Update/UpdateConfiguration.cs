/*
 * Where updates come from: the branding's update source, which the settings hold ("Update source
 * location" and its per-brand keys). A source is a folder address, so it ends with '/'.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Update
{
    public class UpdateConfiguration : IUpdateConfiguration
    {
        public UpdateConfiguration(IBranding branding)
        {
            var source = branding.UpdateSource ?? string.Empty;
            SourceLocation = source.Length == 0 || source.EndsWith("/") ? source : source + "/";
        }

        public string SourceLocation { get; }
    }
}
