/*
 * Drives an administration tab that shows, for every BrandingMode value, the latest version found
 * in that brand's published update description, along with memory, thread, uptime and log-size
 * figures for the running process. OnTabEnter starts one background download per brand and a timer
 * that refreshes the process figures. OnTabLeave clears the list and disposes the timer.
 * Background results reach the bound properties and collection only through the dispatcher
 * service, so every UI-bound change happens on the dispatcher thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using Autofac;
using lanleLor.Base.Interfaces.DownloadInterfaces;
using Microsoft.Practices.Prism.Commands;
using lanleLor.Base.Localization;
using System.Windows.Threading;

namespace lanleLor.Base.ViewModels
{
    [PriorityOfDisplay(100)]
    public class AdministrationTabViewModel : TabViewModelBase, IConnectionTypeViewModel
    {
        private readonly IUpdateDownloader _updateDownloader;
        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Kept in a field so that OnTabLeave can dispose it. Each OnTabEnter replaces it with a
        /// new timer.
        /// </summary>
        private Timer _processDataRefreshTimer;
        private int _visitGeneration;
        private string _workingSet64;
        private string _threadsNumber;
        private string _upTime;
        private string _logSize;

        public string WorkingSet64
        {
            get => _workingSet64;
            private set
            {
                _workingSet64 = value;
                OnPropertyChanged("WorkingSet64");
            }
        }

        public string ThreadsNumber
        {
            get => _threadsNumber;
            private set
            {
                _threadsNumber = value;
                OnPropertyChanged("ThreadsNumber");
            }
        }

        public string UpTime
        {
            get => _upTime;
            private set
            {
                _upTime = value;
                OnPropertyChanged("UpTime");
            }
        }

        public string LogSize
        {
            get => _logSize;
            private set
            {
                _logSize = value;
                OnPropertyChanged("LogSize");
            }
        }


        public ViewModelBase DescriptionViewModel => null;

        public void Initialize(IExtensionsManager extensionsManager)
        {
        }

        public ObservableCollection<BrandingWithUpdateStatus> BrandingUpdateStatuses { get; } =
            new ObservableCollection<BrandingWithUpdateStatus>();

        public AdministrationTabViewModel(IUpdateDownloader updateDownloader, IDispatcherService dispatcherService)
        {
            IsEnabled = true;
            TabHeader = new AdministrationTabDescriptionViewModel();
            _updateDownloader = updateDownloader;
            _dispatcherService = dispatcherService;
        }

        public override void OnTabEnter()
        {
            base.OnTabEnter();
            var generation = Interlocked.Increment(ref _visitGeneration);
            // Clears the rows left from an earlier visit before the new downloads add theirs.
            _dispatcherService.Invoke(() => BrandingUpdateStatuses.Clear(), DispatcherPriority.Normal);
            foreach (var branding in Enum.GetValues(typeof(BrandingMode)).Cast<BrandingMode>())
            {
                var updateDescriptionUri = $"http://updates.example/i-bus-tool/_NEW2_/{branding}/UpdateDescription.xml";
                // Each brand's download runs as an independent task. Rows therefore appear in
                // completion order, not enum order.
                Task.Run(async () =>
                {
                    try
                    {
                        var updateDescription = await _updateDownloader.GetUpdateDescriptionAsync(updateDescriptionUri, null);
                        // The version shown is that of the first core assembly listed. An empty
                        // list raises an exception, which the catch below turns into a "-" row.
                        var version = updateDescription.CoreAssembliesDescriptions.FirstOrDefault().Version.ToString();
                        _dispatcherService.Invoke(() => { if (generation == Volatile.Read(ref _visitGeneration)) BrandingUpdateStatuses.Add(new BrandingWithUpdateStatus(branding)
                        {
                            Version = version
                        }); }, DispatcherPriority.Normal);
                    }
                    catch
                    {
                        _dispatcherService.Invoke(() => { if (generation == Volatile.Read(ref _visitGeneration)) BrandingUpdateStatuses.Add(new BrandingWithUpdateStatus(branding)
                        {
                            Version = "-"
                        }); }, DispatcherPriority.Normal);
                    }
                });
            }

            var spanToUpdateProcessData = TimeSpan.FromSeconds(3);
            TimerCallback timerCallback = state =>
            {
                RefreshProcessDataCallback(state);
            };

            // A due time of 0 fires the first refresh immediately, and the period is 3000 ms. The
            // callback runs on a thread-pool thread.
            _processDataRefreshTimer = new Timer(timerCallback, null, 0, (int)spanToUpdateProcessData.TotalMilliseconds);
        }

        public override void OnTabLeave()
        {
            base.OnTabLeave();
            Interlocked.Increment(ref _visitGeneration);
            _dispatcherService.Invoke(() => BrandingUpdateStatuses.Clear(), DispatcherPriority.Normal);
            _processDataRefreshTimer?.Dispose();
        }

        private void RefreshProcessDataCallback(object state)
        {
            var process = Process.GetCurrentProcess();
            // The values are read inside the dispatched delegate, so property change notifications
            // are raised on the dispatcher thread.
            _dispatcherService.Invoke(() =>
            {
                // Integer division truncates; 157,286,400 bytes shows as "150 MB".
                WorkingSet64 = $"{process.WorkingSet64 / 1048576} MB";
                ThreadsNumber = process.Threads.Count.ToString();
                // The format includes the days part of the TimeSpan, so a process running
                // for 1 day and 2 hours shows "1.02:…".
                UpTime = DateTime.Now.Subtract(process.StartTime).ToString("d\\.hh\\:mm\\:ss");
                // Also truncates, so 1,500 bytes shows as "1 KB".
                LogSize = $"{Logger.Logger.GetLogSize() / 1024} KB";
                process.Dispose();
            }, DispatcherPriority.Normal);
        }
    }

    public class AdministrationTabDescriptionViewModel : TabHeaderViewModelBase
    {
        public AdministrationTabDescriptionViewModel()
        {
            Caption = "Administration";
        }
    }

    public class BrandingWithUpdateStatus
    {
        public BrandingMode Branding { get; }

        public string Version { get; internal set; }

        public BrandingWithUpdateStatus(BrandingMode brandingMode)
        {
            Branding = brandingMode;
        }
    }
}
