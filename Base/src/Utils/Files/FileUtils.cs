/*
 * The program's folder and the file operations of an update. A file being replaced is first
 * renamed to "<name>.old", which works even while the running program holds it open; the next
 * start deletes the .old files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lanleLor.Utils.Files
{
    public class FileUtils : IFileSystem
    {
        public const string OldFileExtension = ".old";

        public static string GetCurrentDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public string ProgramDirectory => GetCurrentDirectory();

        public IEnumerable<string> GetFiles(string directory, string searchPattern)
        {
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory, searchPattern, SearchOption.AllDirectories)
                : new string[0];
        }

        public void ReplaceFile(string source, string target)
        {
            LocalFileManager.CreateDirectoryIfNotExist(Path.GetDirectoryName(target));
            if (File.Exists(target))
            {
                var old = target + OldFileExtension;
                DeleteFile(old);
                File.Move(target, old);
            }
            File.Move(source, target);
        }

        /// <summary>
        /// A file still in use stays; it goes at a later start.
        /// </summary>
        public void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
            }
        }
    }
}
