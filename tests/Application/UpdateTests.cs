/*
 * Runs the update manager against a local update server and against an address with nothing behind
 * it. CreateUpdateManager wires an HTTP downloader, a validator and a standalone runner, using a
 * branding that supplies the update source. Initialize starts a check that reports its end through
 * UpdatesRefreshedEvent, and WaitFor polls until the expected state appears. With a server
 * offering 99.0, the manager reports the newer version and Update stages its package. With nothing
 * listening, it reports offline and treats the program as up to date.
 */
using System;
using System.IO;
using System.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Updates;
using lanleLor.Update;
using lanleLor.Update.UpdateDownloaders;
using lanleLor.Utils;
using lanleLor.Utils.Files;
using Xunit;

namespace Tests.Application
{
    public class UpdateTests
    {
        /// <summary>
        /// The runner is handed back through the out parameter so a test can read its staging
        /// directory; the runner and the manager share one FileUtils.
        /// </summary>
        private static UpdateManager CreateUpdateManager(string updateSource, out StandaloneUpdateRunner updateRunner)
        {
            var configuration = new UpdateConfiguration(new UpdateSourceBranding(updateSource));
            var fileSystem = new FileUtils();
            updateRunner = new StandaloneUpdateRunner(fileSystem, new ProcessRunner());
            return new UpdateManager(new HttpBasedUpdateDownloader(new FileDownloader(configuration)), new UpdateValidator(), updateRunner, fileSystem);
        }

        /// <summary>
        /// Polls every 20 ms for up to 20 seconds. The final assert re-checks the condition, so a
        /// timeout fails with the manager's state in the message instead of hanging.
        /// </summary>
        private static void WaitFor(UpdateManager manager, Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(20);
            Assert.True(condition(), $"Update manager stayed in state {manager.State}");
        }

        [Fact]
        public void UpdateCheck_FindsTheNewerReleaseOnTheUpdateSource_AndPreparesItsPackage()
        {
            // A GUID in the folder name keeps parallel or repeated runs from sharing a release
            // folder.
            var release = Path.Combine(Path.GetTempPath(), "lanleLorRelease-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(release);
            File.WriteAllText(Path.Combine(release, "ReleaseNotes.txt"), "Release 99.0");
            using (var server = new UpdateServer.UpdateServer(release, new System.Version(99, 0), BrandingMode.DRAVEVIO, 0))
            {
                server.Start();
                // The manager is built only after Start, from the server's own SourceLocation, so
                // the check reaches this server.
                var manager = CreateUpdateManager(server.SourceLocation, out var updateRunner);
                // A counter, not a flag, so the wait on exactly 1 also fails if the refresh were
                // reported twice.
                var refreshed = 0;
                manager.UpdatesRefreshedEvent += (sender, args) => refreshed++;

                manager.Initialize();
                WaitFor(manager, () => refreshed == 1);

                Assert.Equal(UpdateManagerState.ApplicationIsNotUpToData, manager.State);
                Assert.Equal(new System.Version(99, 0), manager.NewVersion);
                Assert.False(manager.IsUpToDate);
                Assert.True(manager.UpdatesSourceIsValid);
                Assert.Equal(ConnectionStatus.Connected, manager.ConnectionStatus);

                try
                {
                    manager.Update();
                    // Update runs in the background; ReadyToInstall marks the package as
                    // downloaded and staged, and the release notes' text shows the files came from
                    // the server's release folder.
                    WaitFor(manager, () => manager.State == UpdateManagerState.ReadyToInstall);
                    Assert.Equal("Release 99.0", File.ReadAllText(Path.Combine(updateRunner.StagingDirectory, "ReleaseNotes.txt")));
                }
                finally
                {
                    // Cleanup runs even when an assert fails; the staging folder is checked first
                    // because a failed update may never create it.
                    if (Directory.Exists(updateRunner.StagingDirectory))
                        Directory.Delete(updateRunner.StagingDirectory, true);
                    Directory.Delete(release, true);
                }
            }
        }

        [Fact]
        public void UpdateCheck_WithTheUpdateSourceUnreachable_ReportsOfflineAndNoUpdate()
        {
            // Nothing is expected to listen on port 1 of the local machine, so the check fails to
            // connect.
            var manager = CreateUpdateManager("http://localhost:1/updates", out _);
            var refreshed = false;
            manager.UpdatesRefreshedEvent += (sender, args) => refreshed = true;

            manager.Initialize();
            WaitFor(manager, () => refreshed);

            Assert.Equal(UpdateManagerState.Offline, manager.State);
            Assert.False(manager.UpdatesSourceIsValid);
            Assert.Equal(ConnectionStatus.Disconnected, manager.ConnectionStatus);
            // While offline, IsUpToDate is true, so no update is offered.
            Assert.True(manager.IsUpToDate);
        }

        /// <summary>
        /// Fixed branding whose UpdateSource is the only value set per test.
        /// </summary>
        private class UpdateSourceBranding : IBranding
        {
            public UpdateSourceBranding(string updateSource)
            {
                UpdateSource = updateSource;
            }

            public BrandingMode CurrentBranding => BrandingMode.DRAVEVIO;
            public string ToolName => "i-bus Tool";
            public bool IsChangelogVisible => true;
            public bool IsConnectionInterfaceSelectionVisible => true;
            public string DesktopIconSource => string.Empty;
            public string Copyright => string.Empty;
            public string UpdateSource { get; }
            public string IpFirmwareUpdateSource => string.Empty;
        }
    }
}
