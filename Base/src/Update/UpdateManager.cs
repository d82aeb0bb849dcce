/*
 * Checks the update source for a newer release and prepares and installs it. Initialize starts a
 * check in the background: the server's description gives the offered core version, which is
 * compared with the program's (lanleLor.Version). Update downloads the release's package, checks it
 * against the published checksum and unpacks it for the update runner; once the update is ready,
 * Update installs it and restarts the program. State tells each step to the welcome screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ionic.Zip;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.Updates;
using lanleLor.Update.UpdateDownloaders;
using lanleLor.Utils.Files;

namespace lanleLor.Update
{
    public class UpdateManager : IUpdateManager
    {
        #region Fields

        /// <summary>
        /// Parsed once, when the type is first used; every check compares the offered core version
        /// against this value.
        /// </summary>
        private static readonly System.Version CurrentVersion = System.Version.Parse(lanleLor.Version.Version.VersionNumbers);

        private readonly HttpBasedUpdateDownloader _downloader;
        private readonly UpdateValidator _validator;
        private readonly StandaloneUpdateRunner _updateRunner;
        private readonly IFileSystem _fileSystem;
        private readonly object _lock = new object();
        /// <summary>
        /// Guarded by _lock: set by TryBegin and cleared by RunAndEnd, so only one check or
        /// preparation runs at a time.
        /// </summary>
        private bool _isBusy;
        private UpdateManagerState _state;
        private ConnectionStatus _connectionStatus;
        private bool _updatesSourceIsValid;

        #endregion

        public UpdateManager(HttpBasedUpdateDownloader downloader, UpdateValidator validator, StandaloneUpdateRunner updateRunner, IFileSystem fileSystem)
        {
            _downloader = downloader;
            _validator = validator;
            _updateRunner = updateRunner;
            _fileSystem = fileSystem;
            // Stays true until a check finds a newer release, so Update does nothing before a
            // successful check.
            IsUpToDate = true;
            // ProgressReport is read each time the event fires, so it may be set after
            // construction.
            _downloader.DownloadProgressChanged += (sender, progress) => ProgressReport?.Report(progress);
        }

        #region IUpdateManager

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler UpdateFailedEvent;

        public event EventHandler UpdatesRefreshedEvent;

        public bool IsUpToDate { get; private set; }

        public System.Version NewVersion { get; private set; }

        public IUpdateDescription ServerAssembliesDescription { get; private set; }

        public IProgress<int> ProgressReport { private get; set; }

        public bool UpdatesSourceIsValid
        {
            get => _updatesSourceIsValid;
            private set
            {
                _updatesSourceIsValid = value;
                OnPropertyChanged(nameof(UpdatesSourceIsValid));
            }
        }

        public ConnectionStatus ConnectionStatus
        {
            get => _connectionStatus;
            private set
            {
                _connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        public UpdateManagerState State
        {
            get => _state;
            private set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Starts a check unless one is running or an update is being prepared.
        /// </summary>
        public void Initialize()
        {
            // State changes only when this call has taken the busy flag; a call made while work is
            // running leaves everything as it is.
            if (!TryBegin())
                return;
            State = UpdateManagerState.Initializing;
            // The check runs on a thread-pool thread, so its property changes and events are
            // raised there and not on the caller's thread.
            Task.Run(() => RunAndEnd(CheckForUpdates));
        }

        /// <summary>
        /// Installs a prepared update, or else prepares the offered one in the background.
        /// </summary>
        public void Update()
        {
            // Checked before the busy flag: installing runs synchronously on the caller's thread,
            // and Run then shuts the application down.
            if (State == UpdateManagerState.ReadyToInstall)
            {
                _updateRunner.Run();
                return;
            }
            // IsUpToDate is true before the first check and after a failed one, so in both cases
            // nothing is prepared.
            if (IsUpToDate || !TryBegin())
                return;
            Task.Run(() => RunAndEnd(PrepareUpdate));
        }

        /// <summary>
        /// en-US, which the program is written in, and every culture whose folder beside the
        /// program holds satellite resources.
        /// </summary>
        public List<CultureInfo> GetInstalledCultures()
        {
            var cultures = new List<CultureInfo> { new CultureInfo("en-US") };
            foreach (var directory in Directory.GetDirectories(_fileSystem.ProgramDirectory))
            {
                // A folder counts only when it holds satellite assemblies, e.g. "de-DE" with a
                // "*.resources.dll" adds de-DE; a folder name that is not a culture throws
                // CultureNotFoundException and is skipped.
                if (!Directory.GetFiles(directory, "*.resources.dll").Any())
                    continue;
                try
                {
                    var culture = new CultureInfo(Path.GetFileName(directory));
                    // Prevents duplicates, e.g. an "en-US" folder does not add en-US a second
                    // time.
                    if (cultures.All(c => c.Name != culture.Name))
                        cultures.Add(culture);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return cultures;
        }

        #endregion

        #region Private methods

        private void CheckForUpdates()
        {
            IUpdateDescription description;
            try
            {
                description = _downloader.GetUpdateDescription();
            }
            catch (Exception exception)
            {
                // Every result of the previous check is cleared, so the screen shows the program
                // as offline and Update does nothing.
                Logger.GetLogger().LogWarning("Update source cannot be read: {0}", exception.Message);
                ServerAssembliesDescription = null;
                NewVersion = null;
                IsUpToDate = true;
                ConnectionStatus = ConnectionStatus.Disconnected;
                UpdatesSourceIsValid = false;
                State = UpdateManagerState.Offline;
                UpdatesRefreshedEvent?.Invoke(this, EventArgs.Empty);
                return;
            }

            ServerAssembliesDescription = description;
            // The highest core version offered, e.g. 2.0.5 and 2.1.0 give 2.1.0; with no versions
            // DefaultIfEmpty yields a single null and Max returns null.
            NewVersion = description.CoreAssembliesDescriptions.Select(d => d.Version).Where(v => v != null).DefaultIfEmpty().Max();
            // For a program at 2.0.0, an offer of 2.1.0 makes this false and an offer of 2.0.0
            // makes it true.
            IsUpToDate = NewVersion == null || NewVersion <= CurrentVersion;
            // Both properties have setters that raise nothing, so the notifications are raised
            // here.
            OnPropertyChanged(nameof(NewVersion));
            OnPropertyChanged(nameof(IsUpToDate));
            ConnectionStatus = ConnectionStatus.Connected;
            UpdatesSourceIsValid = true;
            // No offered core version gives NoUpdate, an offer not above the program's version
            // gives ApplicationIsUpToDate, anything newer gives ApplicationIsNotUpToData.
            State = NewVersion == null
                ? UpdateManagerState.NoUpdate
                : IsUpToDate ? UpdateManagerState.ApplicationIsUpToDate : UpdateManagerState.ApplicationIsNotUpToData;
            Logger.GetLogger().LogInfo("Update check: program {0}, offered {1}", CurrentVersion, NewVersion);
            UpdatesRefreshedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void PrepareUpdate()
        {
            try
            {
                State = UpdateManagerState.StartingDownload;
                using (var package = _downloader.DownloadZipUpdateFile())
                {
                    State = UpdateManagerState.DownloadComplete;
                    State = UpdateManagerState.Verification;
                    // Validated against the checksum published beside the package; a mismatch
                    // throws and ends up in the catch block below.
                    if (!_validator.Validate(package.Name, _downloader.GetZipChecksum()))
                        throw new InvalidDataException($"The update package {package.Name} does not match its checksum.");
                    State = UpdateManagerState.Preparing;
                    package.ExtractAll(_updateRunner.StagingDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
                // Set only after extraction has finished and the zip is disposed; the next Update
                // call then installs and restarts.
                State = UpdateManagerState.ReadyToInstall;
            }
            catch (Exception exception)
            {
                Logger.GetLogger().LogError(exception, "Update failed");
                // Any failure returns to the not-up-to-date state with IsUpToDate still false, so
                // a later Update call prepares the update again.
                State = UpdateManagerState.ApplicationIsNotUpToData;
                UpdateFailedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool TryBegin()
        {
            lock (_lock)
            {
                if (_isBusy)
                    return false;
                _isBusy = true;
                return true;
            }
        }

        private void RunAndEnd(Action action)
        {
            try
            {
                action();
            }
            finally
            {
                // Runs even when the action throws, so the busy flag is always released.
                lock (_lock)
                {
                    _isBusy = false;
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
