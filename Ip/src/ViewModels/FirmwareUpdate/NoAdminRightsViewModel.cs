/*
 * The dialog that says a firmware update needs the program to run with administrator rights; its
 * button closes it.
 */
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.FirmwareUpdate
{
    /// <summary>
    /// Offers only the cancel button: AdditionalButtons is null and CanCancel always allows
    /// closing.
    /// </summary>
    public class NoAdminRightsViewModel : ViewModelBase, ICancellableViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public NoAdminRightsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Caption and Message are looked up from localized resource keys once, at
            // construction, and are not refreshed later.
            Caption = "NoAdminRightsCaption".Localized();
            Message = "NoAdminRightsMessage".Localized();
        }

        public string Message { get; }

        public ICanCancelController CanCancelController { get; set; }

        public ViewModelBase AdditionalButtons => null;

        public string CancelButtonCaption => "Close".Localized();

        public Visibility CancelButtonVisibility => Visibility.Visible;

        public bool CanCancel()
        {
            return true;
        }

        public void Cancel()
        {
            // Closing publishes null on the busy-indicator event, as
            // UnicastResultsPresenterViewModel.Cancel does; the dialog has no other state to
            // clear.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }
    }
}
