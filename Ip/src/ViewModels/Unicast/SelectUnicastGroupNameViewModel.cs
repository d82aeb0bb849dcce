/*
 * Drives the dialog where the user names a new unicast group for a set of devices. The constructor
 * hands three callbacks to the buttons view model. The create callback asks the group manager to
 * build the group and logs one line per device result. The done and cancel callbacks both publish
 * null on the busy-indicator event. The log is seeded with the rule check for the selected
 * devices, and every later name edit swaps the name-related messages and recomputes whether
 * creation is allowed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Utils;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class SelectUnicastGroupNameViewModel : UnicastResultsPresenterViewModel
    {
        private readonly SelectUnicatGroupNameAdditionalButtonsViewModel _buttonsViewModel;
        private readonly IUnicastGroupManager _unicastGroupManager;
        private readonly IEnumerable<IUnicastDevice> _unicastDevices;
        private Visibility _setUnicastResultsVisibility = Visibility.Collapsed;
        private Visibility _warningViewModelVisibility;
        private string _unicastGroupName;

        public SelectUnicastGroupNameViewModel(
            IEventAggregator eventAggregator, 
            IEnumerable<IUnicastDevice> unicastDevices,
            IUnicastGroupManager unicastGroupManager)
            : base(eventAggregator)
        {
            _unicastDevices = unicastDevices;
            _unicastGroupManager = unicastGroupManager;

            CancelButtonVisibility = Visibility.Collapsed;
            // The create callback switches the view from the warning area to the results area
            // before asking the manager to build the group.
            AdditionalButtons = _buttonsViewModel = new SelectUnicatGroupNameAdditionalButtonsViewModel(
                () =>
                {
                    SetUnicastResultsVisibility = Visibility.Visible;
                    WarningViewModelVisibility = Visibility.Collapsed;

                    // The manager receives the whole device collection here, while the rule check
                    // in the constructor is given only the devices with IsSelected set.
                    var unicastAddressResults = _unicastGroupManager.CreateUnicastGroup(_unicastDevices, UnicastGroupName);

                    // Each result is a pair: Item1 supplies the device's IP address and Item2 the
                    // outcome. The outcome fills the localized template and also picks the level
                    // through GetMessageLevel.
                    UnicastLogViewModel.Add(unicastAddressResults.Select(ur =>
                        new MessageWithLevel
                        {
                            Message = string.Format(ExtensionMethods.Localized("UnicastTableAssignmentResult"), ur.Item1.IPAddress, ur.Item2),
                            MessageLevel = GetMessageLevel(ur.Item2)
                        }));
                },
                () =>
                {
                    // The done and cancel callbacks are identical: both publish null on the
                    // busy-indicator event.
                    EventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                },
                () =>
                {
                    EventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
                });

            // These rule-check messages stay in the log for the dialog's lifetime, because name
            // edits remove only the two name-error types.
            UnicastLogViewModel.Add(_unicastGroupManager.CheckAllRules(_unicastDevices.Where(d => d.IsSelected)));
        }

        public Visibility SetUnicastResultsVisibility
        {
            get { return _setUnicastResultsVisibility; }
            set
            {
                _setUnicastResultsVisibility = value;
                OnPropertyChanged("SetUnicastResultsVisibility");
            }
        }

        public Visibility WarningViewModelVisibility
        {
            get { return _warningViewModelVisibility; }
            set
            {
                _warningViewModelVisibility = value;
                OnPropertyChanged("WarningViewModelVisibility");
            }
        }

        public string UnicastGroupName
        {
            get { return _unicastGroupName; }
            set
            {
                _unicastGroupName = value;
                OnPropertyChanged("UnicastGroupName");

                var checkResults = _unicastGroupManager.CheckProposedUnicastGroupName(_unicastDevices, value).ToArray();
                if (checkResults.Any())
                {
                    // Earlier name errors are removed before the new ones are added, so typing
                    // several characters does not pile up duplicate messages.
                    UnicastLogViewModel.Remove(m => m is RepeatedUnicastGroupNameErrorMessage || m is WhitespacesAreForbiddenErrorMessage);
                    UnicastLogViewModel.Add(checkResults);
                }
                else
                {
                    UnicastLogViewModel.Remove(m => m is RepeatedUnicastGroupNameErrorMessage || m is WhitespacesAreForbiddenErrorMessage);
                }

                // Creation is allowed only when the log holds no error-level message of any origin
                // and the name is non-empty. For example, a name that passes every check still
                // leaves creation disabled if the initial rule check logged an error.
                _buttonsViewModel.CanAcceptUnicastGroupName = 
                    !UnicastLogViewModel.CheckIfThereAreMessages(MessageLevel.Error) &&
                    !string.IsNullOrEmpty(value);
            }
        }
    }
}
