/*
 * Contract for the file operations of installing an update into the program's folder.
 */
using System.Collections.Generic;

namespace lanleLor.Utils.Files
{
    public interface IFileSystem
    {
        string ProgramDirectory { get; }

        IEnumerable<string> GetFiles(string directory, string searchPattern);

        void ReplaceFile(string source, string target);

        void DeleteFile(string file);
    }
}
