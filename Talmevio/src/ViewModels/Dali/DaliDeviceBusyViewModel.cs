/*
 * Drives the dialog shown while a device is still busy with a previous command. Cancel navigates
 * back through the UI presenter. Ignore is reached through the additional-buttons model and
 * publishes a Break response on DaliWorkInProgressEvent for that event's subscribers. The caption
 * is a localized message.
 */
using System.Windows;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class DaliDeviceBusyViewModel : ViewModelBase, ICancellableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIPresenter _uiPresenter;

        public ICanCancelController CanCancelController { get; set; }

        public DaliDeviceBusyViewModel(IEventAggregator eventAggregator, IUIPresenter uiPresenter)
        {
            _eventAggregator = eventAggregator;
            _uiPresenter = uiPresenter;
            // The buttons model keeps a reference back to this instance so that its Ignore button
            // is routed here.
            AdditionalButtons = new DaliDeviceBusyAdditionalButtonsViewModel(this) { IsEnabled = true };
            Caption = (string)LocalizableStrings.Messages["DeviceIsBusyWithPreviousCommand"];
        }

        #region ICancellableViewModel
        public void Cancel()
        {
            _uiPresenter.Back(null);
        }

        /// <summary>
        /// Cancel is always allowed, and the cancel button is always visible.
        /// </summary>
        public bool CanCancel()
        {
            return true;
        }

        public ViewModelBase AdditionalButtons { get; private set; }

        public string CancelButtonCaption 
        {
            get;
            set;
        }

        public Visibility CancelButtonVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
        #endregion ICancellableViewModel

        public void Ignore()
        {
            _eventAggregator.GetEvent<DaliWorkInProgressEvent>().Publish(DaliWorkInProgressEvent.ResponseStatus.Break);
        }

        public override void Unload()
        {
        }
    }
}
