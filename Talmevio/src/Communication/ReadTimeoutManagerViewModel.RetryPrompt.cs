/*
 * Shows a retry prompt when a read times out. On construction the view model listens for
 * read-timeout events and publishes itself as the busy-indicator content when one fires;
 * publishing null clears that content. Subscribe lets another handler take over timeout handling
 * and Unsubscribe hands it back. When the connection closes, Unload drops both subscriptions and
 * clears the indicator.
 */
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Extension.DALI;
using Extension.DALI.Localization;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;

namespace lanleLor.Talmevio.Communication
{
    public class ReadTimeoutManagerViewModel : ViewModelBase, ICancellableViewModel
    {
        #region fields
        private readonly IEventAggregator _eventAggregator;
        #endregion

        public delegate ReadTimeoutManagerViewModel Factory(IEventAggregator eventAggregator, IUIPresenter uiPresenter);

        public ReadTimeoutManagerViewModel(IEventAggregator eventAggregator, IUIPresenter uiPresenter)
        {
            _eventAggregator = eventAggregator;
            AdditionalButtons = new ReadTimeoutManagerAdditionalButtonViewModel(uiPresenter);

            // Subscriptions start in the constructor, so a timeout can show this prompt as soon as
            // the instance exists.
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Subscribe(OnCommandReadResponseTimeout);
            _eventAggregator.GetEvent<FalconConnectionStateChanged>().Subscribe(OnConnectionStateChanged);
        }

        private void OnConnectionStateChanged(bool isOpening)
        {
            // Only a closing connection (isOpening false) tears down; an opening one is ignored.
            if (isOpening) return;

            Unload();
        }

        private void OnCommandReadResponseTimeout(string command)
        {
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Unsubscribe(OnCommandReadResponseTimeout);
            _eventAggregator.GetEvent<FalconConnectionStateChanged>().Unsubscribe(OnConnectionStateChanged);
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        /// <summary>
        /// Replaces the default handler with onTimeout, so this prompt stops appearing until
        /// Unsubscribe puts it back; the two calls are meant to be paired with the same delegate.
        /// </summary>
        public void Subscribe(Action<string> onTimeout)
        {
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Unsubscribe(OnCommandReadResponseTimeout);
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Subscribe(onTimeout);
        }

        public void Unsubscribe(Action<string> onTimeout)
        {
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Unsubscribe(onTimeout);
            _eventAggregator.GetEvent<CommandReadResponseTimeoutEvent>().Subscribe(OnCommandReadResponseTimeout);
        }

        public ICanCancelController CanCancelController { get; set; }

        public void Cancel()
        {
            // Only clears the busy indicator; subscriptions stay in place, so a later timeout
            // shows the prompt again.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        public bool CanCancel()
        {
            return true;
        }

        #region properties

        public ViewModelBase AdditionalButtons { get; private set; }

        /// <summary>
        /// The cancel button is captioned with the localized TryAgain string and is always visible.
        /// </summary>
        public string CancelButtonCaption
        {
            get { return (string)LocalizableStrings.Messages["TryAgain"]; }
        }

        public Visibility CancelButtonVisibility
        {
            get { return Visibility.Visible; }
        }

        #endregion properties
    }
}
