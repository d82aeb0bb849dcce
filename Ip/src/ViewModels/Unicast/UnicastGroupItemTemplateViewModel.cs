/*
 * Backs the editable placeholder row that the group view inserts when a device is added by hand.
 * Every edit of the address text is checked against a dotted-quad pattern and then against the
 * catalogue. Only a well-formed address absent from the catalogue is valid, and validity drives
 * the accept button, the warning image and the warning text. Accepting adds the address to the
 * group, removes this row from the parent's list and publishes a results presenter; cancel only
 * removes the row.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastGroupItemTemplateViewModel : UnicastGroupItemViewModel
    {
        private const string IpAddressPattern = @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|\d)$";

        private readonly UnicastGroupViewModel _parent;
        private readonly IUnicastGroupManager _unicastGroupManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly UnicastGroup _unicastGroup;

        private bool _isValid;
        private string _ipAddress;
        private string _warningMessage = string.Empty;
        private Visibility _warningImageVisibility;
        /// <summary>
        /// Accept starts hidden. The constructor's empty-text assignment then sets IsValid to
        /// false, which keeps it hidden and shows the warning image.
        /// </summary>
        private Visibility _acceptButtonVisibility = Visibility.Hidden;

        public UnicastGroupItemTemplateViewModel(UnicastGroupViewModel parent, IUnicastGroupManager unicastGroupManager, UnicastGroup unicastGroup, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _parent = parent;
            _unicastGroupManager = unicastGroupManager;
            _unicastGroup = unicastGroup;
            // Assigning through the property runs validation once. Empty text fails the pattern,
            // so the row opens with the incorrect-address warning.
            IPAddressText = string.Empty;
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                // Hidden rather than Collapsed keeps the layout space, so the row does not shift
                // as validity toggles.
                AcceptButtonVisibility = value ? Visibility.Visible : Visibility.Hidden;
                WarningImageVisibility = value ? Visibility.Hidden : Visibility.Visible;
                OnPropertyChanged("IsValid");
            }
        }

        public string WarningMessage
        {
            get { return _warningMessage; }
            private set
            {
                _warningMessage = value;
                OnPropertyChanged("WarningMessage");
            }
        }

        public Visibility AcceptButtonVisibility
        {
            get { return _acceptButtonVisibility; }
            set
            {
                _acceptButtonVisibility = value;
                OnPropertyChanged("AcceptButtonVisibility");
            }
        }

        public Visibility WarningImageVisibility
        {
            get { return _warningImageVisibility; }
            set
            {
                _warningImageVisibility = value;
                OnPropertyChanged("WarningImageVisibility");
            }
        }

        public string IPAddressText
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                OnPropertyChanged("IPAddressText");

                IPAddress ipAddress;
                // The pattern is applied first because TryParse alone accepts short forms such as
                // "1" or "1.2". A null value makes Regex.IsMatch throw.
                if (Regex.IsMatch(value, IpAddressPattern) && System.Net.IPAddress.TryParse(value, out ipAddress))
                {
                    // An address already in the catalogue counts as invalid, because such devices
                    // cannot be added by hand.
                    if (_unicastGroupManager.CheckIfDeviceIsPresentInCatalogue(ipAddress))
                    {
                        IsValid = false;
                        WarningMessage = LocalizableStrings.Instance.GetString("IpAddressCannotBeAddedManually");
                    }
                    else
                    {
                        IsValid = true;
                        WarningMessage = string.Empty;
                    }
                }
                else
                {
                    IsValid = false;
                    WarningMessage = LocalizableStrings.Instance.GetString("IpAddressIsIncorrect");
                }
            }
        }

        public void AcceptIpAddress()
        {
            // The parse assumes valid text, since the accept button is visible only while IsValid
            // is true; this method does not recheck it.
            var ipAddress = System.Net.IPAddress.Parse(IPAddressText);
            var result = _unicastGroup.Add(ipAddress);
            // The placeholder is removed before the presenter is published. If the group then
            // raises its update event, the parent rebuilds its whole list anyway.
            _parent.Items.Remove(this);
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(new UnicastResultsPresenterViewModel(_eventAggregator, result));
        }

        public void Cancel()
        {
            _parent.Items.Remove(this);
        }
    }
}
