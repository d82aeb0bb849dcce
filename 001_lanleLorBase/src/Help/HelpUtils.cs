/*
 * Writes an embedded help page to the help folder in the user's temporary directory, where the
 * help browser opens it.
 */
using System;
using System.IO;

namespace lanleLor.Base.Help
{
    public static class HelpUtils
    {
        private static readonly string HelpDirectory = Path.Combine(Path.GetTempPath(), "lanleLorHelp");

        /// <summary>
        /// The path of the written page; null when there is no page (a null stream).
        /// </summary>
        public static string ExtractHelp(Stream helpStream, string extension)
        {
            if (helpStream == null)
                return null;

            Directory.CreateDirectory(HelpDirectory);
            var file = Path.Combine(HelpDirectory, Guid.NewGuid().ToString("N") + extension);
            using (helpStream)
            using (var output = File.Create(file))
            {
                helpStream.CopyTo(output);
            }
            return file;
        }
    }
}
