/*
 * Shown in the busy bar while a firmware update runs: the updater's progress, current action and
 * times. The update cannot be cancelled half way, so the bar offers no cancel button; the view
 * model takes itself off the bar once the updater's last state is reached.
 */
using System.ComponentModel;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wzs.ViewModels
{
    public class FirmwareUpdateProgressViewModel : ViewModelBase, ICancellableViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public FirmwareUpdateProgressViewModel(IWzsModel model, IFirmwareUpdateProgressLogger progressLogger, IEventAggregator eventAggregator)
        {
            ProgressLogger = progressLogger;
            _eventAggregator = eventAggregator;
            if (model.FirmwareUpdater is INotifyPropertyChanged updater)
                updater.PropertyChanged += UpdaterPropertyChanged;
        }

        /// <summary>
        /// Progress, ProgressRendered, CurrentAction, ElapsedTime and EstimatedRemainingTime, as
        /// the update states set them.
        /// </summary>
        public IFirmwareUpdateProgressLogger ProgressLogger { get; }

        private void UpdaterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FirmwareUpdater.FirrmwareUpdaterState)
                && ((FirmwareUpdater)sender).FirrmwareUpdaterState.IsFinalState)
            {
                ((INotifyPropertyChanged)sender).PropertyChanged -= UpdaterPropertyChanged;
                _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
            }
        }

        public void Cancel()
        {
        }

        public bool CanCancel()
        {
            return false;
        }

        public ICanCancelController CanCancelController { get; set; }

        public ViewModelBase AdditionalButtons => null;

        public string CancelButtonCaption => null;

        public Visibility CancelButtonVisibility => Visibility.Collapsed;
    }
}
