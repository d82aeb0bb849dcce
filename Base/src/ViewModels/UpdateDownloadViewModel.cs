/*
 * Shows the progress of an application update download in a dialog that cannot be cancelled.
 * Progress events from the downloader are scaled into the progress bar, and a failed update clears
 * the busy indicator. The handlers are attached in the constructor and never removed, so the
 * downloader and manager keep this instance reachable.
 */
using System.ComponentModel;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.DownloadInterfaces;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.ViewModels
{
    public class UpdateDownloadViewModel : ICancellableViewModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private int _progress;

        /// <summary>
        /// Each stage has its own status, but only DownloadStatus is changed inside this class.
        /// </summary>
        private Status _downloadStatus;
        private Status _checksumStatus;
        private Status _unzipingStatus;

        /// <summary>
        /// Raised with literal property names by the setters below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region ViewModel

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Progress"));
            }
        }

        public Status DownloadStatus
        {
            get { return _downloadStatus; }
            set
            {
                _downloadStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DownloadStatus"));

            }
        }

        public Status ChecksumStatus
        {
            get { return _checksumStatus; }
            set
            {
                _checksumStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ChecksumStatus"));

            }
        }

        public Status UnzipingStatus
        {
            get { return _unzipingStatus; }
            set
            {
                _unzipingStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UnzipingStatus"));

            }
        }

        #endregion


        public UpdateDownloadViewModel(IUpdateDownloader updateDownloader, IUpdateManager updateManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            updateDownloader.DownloadProgressChanged += UpdateDownloaderDownloadProgressChanged;
            updateManager.UpdateFailedEvent += UpdateManagerUpdateFailedEvent;

        }

        private void UpdateManagerUpdateFailedEvent(object sender, System.EventArgs e)
        {
            // Skipped when the aggregator is null. Publishing null clears the busy indicator.
            _eventAggregator?.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        private void UpdateDownloaderDownloadProgressChanged(object sender, int progress)
        {
            // The download fills only about the first 90 percent of the bar: the reported value is
            // scaled by 0.9 and truncated, so 50 shows as roughly 45.
            Progress = (int)(0.9f * progress);

            // Only an exact 100 marks the download stage as done.
            if (progress == 100)
            {
                DownloadStatus = Status.Ok;
            }
        }

        #region ICancellableViewModel

        /// <summary>
        /// Does nothing; CanCancel returns false and the cancel button starts collapsed.
        /// </summary>
        public void Cancel()
        {
        }

        public bool CanCancel()
        {
            return false;
        }

        public ICanCancelController CanCancelController { get; set; }

        /// <summary>
        /// AdditionalButtons and CancelButtonCaption are never assigned, so both stay null.
        /// </summary>
        public ViewModelBase AdditionalButtons { get; }

        public string CancelButtonCaption { get; }

        public Visibility CancelButtonVisibility { get; } = Visibility.Collapsed;

        #endregion
    }
}
