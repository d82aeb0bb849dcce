/*
 * Checks the update server for a newer version of the program and installs it: whether the
 * program is up to date, the version offered, the server's description of its assemblies, and
 * events for a refreshed check and a failed update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace lanleLor.Base.Interfaces
{
    public interface IUpdateManager : INotifyPropertyChanged
    {
        bool IsUpToDate { get; }

        System.Version NewVersion { get; }

        bool UpdatesSourceIsValid { get; }

        Updates.UpdateManagerState State { get; }

        Updates.ConnectionStatus ConnectionStatus { get; }

        IUpdateDescription ServerAssembliesDescription { get; }

        /// <summary>
        /// Receives the download progress in percent while an update is downloaded.
        /// </summary>
        IProgress<int> ProgressReport { set; }

        event EventHandler UpdateFailedEvent;

        event EventHandler UpdatesRefreshedEvent;

        void Initialize();

        void Update();

        List<CultureInfo> GetInstalledCultures();
    }
}
