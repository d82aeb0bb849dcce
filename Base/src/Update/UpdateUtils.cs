/*
 * Runs at every start: removes the files that the last installed update replaced (.old), which the
 * program held open while it installed.
 */
using System.Linq;
using lanleLor.Utils.Files;

namespace lanleLor.Update
{
    public class UpdateUtils
    {
        private readonly IFileSystem _fileSystem;

        public UpdateUtils(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public void UpdateFilesOnNewVersion()
        {
            foreach (var file in _fileSystem.GetFiles(_fileSystem.ProgramDirectory, "*" + FileUtils.OldFileExtension).ToList())
            {
                _fileSystem.DeleteFile(file);
            }
        }
    }
}
