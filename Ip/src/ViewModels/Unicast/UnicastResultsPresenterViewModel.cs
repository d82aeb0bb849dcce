/*
 * The dialog (shown through the busy-indicator event) that lists the results of a unicast change,
 * one line per device; closing it publishes null on that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastResultsPresenterViewModel : ViewModelBase, ICancellableViewModel
    {
        /// <summary>
        /// Stored as an int and cast back; the default 0 is Visibility.Visible, so the close button
        /// shows until it is set otherwise.
        /// </summary>
        private int _cancelButtonVisibility;

        public UnicastResultsPresenterViewModel(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            Caption = "UnicastGroupOperation".Localized();
        }

        public UnicastResultsPresenterViewModel(IEventAggregator eventAggregator, IEnumerable<Tuple<IUnicastDevice, SetUnicastAddressesResult>> results)
            : this(eventAggregator)
        {
            // Each result becomes one log line, with the device's address and the result as the
            // format arguments and the level from GetMessageLevel.
            UnicastLogViewModel.Add(results.Select(r => new MessageWithLevel
            {
                Message = string.Format("UnicastTableAssignmentResult".Localized(), r.Item1.IPAddress, r.Item2),
                MessageLevel = GetMessageLevel(r.Item2)
            }));
        }

        protected IEventAggregator EventAggregator { get; }

        public UnicastLogViewModel UnicastLogViewModel { get; } = new UnicastLogViewModel();

        /// <summary>
        /// Null unless a derived dialog sets it through the protected setter.
        /// </summary>
        public ViewModelBase AdditionalButtons { get; protected set; }

        public ICanCancelController CanCancelController { get; set; }

        public string CancelButtonCaption => "Close".Localized();

        public Visibility CancelButtonVisibility
        {
            get { return (Visibility)_cancelButtonVisibility; }
            set { _cancelButtonVisibility = (int)value; OnPropertyChanged(nameof(CancelButtonVisibility)); }
        }

        public bool CanCancel()
        {
            return true;
        }

        public void Cancel()
        {
            EventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        protected static MessageLevel GetMessageLevel(SetUnicastAddressesResult result)
        {
            // Only Success gives Info; every other result value is logged as Error.
            return result == SetUnicastAddressesResult.Success ? MessageLevel.Info : MessageLevel.Error;
        }
    }
}
