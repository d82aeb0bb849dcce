/*
 * Represents one address row and tags it Ok when the group manager finds the address in the
 * catalogue, Error otherwise.
 */
using System.Net;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.IPRS30;

namespace lanleLor.Ip.ViewModels.Unicast
{
    public class UnicastAddressViewModel : ViewModelBase
    {
        /// <summary>
        /// The index is kept as text and shown as given.
        /// </summary>
        private string _index;
        private string _address;
        private AddressState _addressState;
        private readonly IUnicastGroupManager _unicastGroupManager;

        public UnicastAddressViewModel(IUnicastGroupManager unicastGroupManager)
        {
            _unicastGroupManager = unicastGroupManager;
        }

        public string Index
        {
            get { return _index; }
            set
            {
                _index = value;
                OnPropertyChanged("Index");
            }
        }

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                // Parse throws on malformed or null text. By then the field has already changed
                // but no notification has been raised.
                var ipAddress = IPAddress.Parse(value);
                // The state is set before the Address notification, so bindings see the matching
                // state when the address refreshes.
                AddressState = _unicastGroupManager.CheckIfDeviceIsPresentInCatalogue(ipAddress) ? AddressState.Ok : AddressState.Error;
                OnPropertyChanged("Address");
            }
        }

        public AddressState AddressState
        {
            get { return _addressState; }
            set
            {
                _addressState = value;
                OnPropertyChanged("AddressState");
            }
        }
    }
}
