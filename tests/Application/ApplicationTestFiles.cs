/*
 * Working copies of the program's configuration file (App.config, copied beside the tests) in a
 * folder of their own, removed at the end.
 */
using System;
using System.IO;

namespace Tests.Application
{
    public sealed class ApplicationTestFiles : IDisposable
    {
        public ApplicationTestFiles()
        {
            Directory = Path.Combine(Path.GetTempPath(), "lanleLorTests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            ConfigurationFile = Path.Combine(Directory, "Application.exe.config");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Application", "App.config"), ConfigurationFile);
        }

        public string Directory { get; }

        public string ConfigurationFile { get; }

        public void Dispose()
        {
            System.IO.Directory.Delete(Directory, true);
        }
    }
}
