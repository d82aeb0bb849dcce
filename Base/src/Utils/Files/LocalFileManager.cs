/*
 * Folder helpers for files the program writes next to itself.
 */
using System.IO;

namespace lanleLor.Utils.Files
{
    public static class LocalFileManager
    {
        public static void CreateDirectoryIfNotExist(string directory)
        {
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }
    }
}
