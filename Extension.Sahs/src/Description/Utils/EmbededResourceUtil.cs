/*
 * Opens a manifest resource stream from the assembly that contains this code. The name must be the
 * full manifest name; a name with no matching resource yields null.
 */
using System.IO;
using System.Reflection;

namespace Extension.Elvotix.Description.Utils
{
    public static class EmbededResourceUtil
    {
        public static Stream GetStream(string fileName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetManifestResourceStream(fileName);
        }
    }
}
