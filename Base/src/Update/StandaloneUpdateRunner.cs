/*
 * Installs a prepared update: the release's files, unpacked into the "Update" folder beside the
 * program, replace the program's files (the replaced ones stay as .old until the next start), and
 * the program starts anew once this one has exited.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using lanleLor.Utils.Files;

namespace lanleLor.Update
{
    public class StandaloneUpdateRunner
    {
        public const string StagingDirectoryName = "Update";

        private readonly IFileSystem _fileSystem;
        private readonly IProcessRunner _processRunner;

        public StandaloneUpdateRunner(IFileSystem fileSystem, IProcessRunner processRunner)
        {
            _fileSystem = fileSystem;
            _processRunner = processRunner;
        }

        public string StagingDirectory => Path.Combine(_fileSystem.ProgramDirectory, StagingDirectoryName);

        public bool IsUpdatePrepared => _fileSystem.GetFiles(StagingDirectory, "*").Any();

        /// <summary>
        /// Moves every staged file to its place in the program's folder.
        /// </summary>
        public void Install()
        {
            var staging = StagingDirectory;
            foreach (var file in _fileSystem.GetFiles(staging, "*").ToList())
            {
                var target = Path.Combine(_fileSystem.ProgramDirectory, file.Substring(staging.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                _fileSystem.ReplaceFile(file, target);
            }
            Directory.Delete(staging, true);
            Logger.GetLogger().LogInfo("Update installed from {0}", staging);
        }

        /// <summary>
        /// Installs the update and restarts the program.
        /// </summary>
        public void Run()
        {
            Install();
            var program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            var application = System.Windows.Application.Current;
            if (application == null)
                return;
            application.Exit += (sender, args) => _processRunner.Start(program, string.Empty);
            application.Shutdown();
        }
    }
}
