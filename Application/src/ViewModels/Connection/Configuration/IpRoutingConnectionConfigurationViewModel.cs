/*
 * Configures multicast routing over IP: besides the inherited address and port, it lets the user
 * pick a local network interface and an individual address. The constructor lists the usable
 * interfaces and selects the stored one, or the first. It then sets default values for address, port
 * and individual address only where the configuration has none yet. Validation
 * extends the base check with a rule for the individual address, and each setter writes into the
 * configuration and revalidates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using lanleLor.Application.Localization;
using lanleLor.Base;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public class IpRoutingConnectionConfigurationViewModel : IpBasedConnectionConfigurationViewModel
    {
        private NetworkInterface _selecteNetworkInterface;
        /// <summary>
        /// Starts as an empty sequence so that it is never null.
        /// </summary>
        private IEnumerable<NetworkInterface> _networkInterfaces = Enumerable.Empty<NetworkInterface>();

        public IpRoutingConnectionConfigurationViewModel(ConnectionConfiguration connectionConfiguration, IValidable validableParent)
            : base(connectionConfiguration, validableParent)
        {
            // The list must be set before SelectNetworkInterface, which searches it.
            NetworkInterfaces = GetAllNetworkInterfaces();
            SelectNetworkInterface(connectionConfiguration.NetworkInterface);
            // Address and IndividualAddress go through setters that notify the parent and
            // revalidate it while the constructor is still running.
            if (string.IsNullOrEmpty(Address))
            {
                Address = "224.0.23.12";
                Port = 3671;
            }

            if (string.IsNullOrEmpty(IndividualAddress))
            {
                IndividualAddress = "15.15.1";
            }
        }

        public NetworkInterface SelectedNetworkInterface
        {
            get { return _selecteNetworkInterface; }
            set
            {
                _selecteNetworkInterface = value;
                // Only the interface Id is kept in the configuration, and SelectNetworkInterface
                // maps it back to an interface by that Id.
                ConnectionConfiguration.NetworkInterface = _selecteNetworkInterface.Id;
                OnPropertyChanged("SelectedNetworkInterface");
                RefreshValidation();
            }
        }

        public IEnumerable<NetworkInterface> NetworkInterfaces
        {
            get { return _networkInterfaces; }
            set
            {
                _networkInterfaces = value;
                OnPropertyChanged("NetworkInterfaces");
            }
        }

        public string IndividualAddress
        {
            get { return ConnectionConfiguration.IndividualAddress; }
            set
            {
                ConnectionConfiguration.IndividualAddress = value;
                OnPropertyChanged("IndividualAddress");
                RefreshValidation();
            }
        }

        public override bool HasValidationErrors
        {
            get
            {
                string individualAddressValidationMessage;

                // The individual address is checked only when the address passes, so either
                // failure makes this true.
                return (base.HasValidationErrors || !ValidateIndividualAddress(IndividualAddress, out individualAddressValidationMessage));
            }
        }

        public override string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                if (columnName == "Address")
                {
                    ValidateAddress(Address, out result);
                }
                else if (columnName == "IndividualAddress")
                {
                    ValidateIndividualAddress(IndividualAddress, out result);
                }

                return result;
            }
        }

        private void SelectNetworkInterface(string networkInterfaceId)
        {
            // Picks the interface whose Id matches the stored one, or failing that the first in
            // the list. With no interfaces at all, nothing is selected and the stored Id stays as
            // it was.
            NetworkInterface selectedInterface = NetworkInterfaces.FirstOrDefault(ni => ni.Id == networkInterfaceId);

            if (selectedInterface != null)
            {
                SelectedNetworkInterface = selectedInterface;
                return;
            }

            if (NetworkInterfaces.Any())
            {
                SelectedNetworkInterface = NetworkInterfaces.First();
            }
        }

        private IEnumerable<NetworkInterface> GetAllNetworkInterfaces()
        {
            // The filter is deferred but runs over the array fetched once here. It keeps
            // interfaces that are not loopback, support multicast and are not receive-only.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(ni => ni.NetworkInterfaceType != NetworkInterfaceType.Loopback 
                    && ni.SupportsMulticast && !ni.IsReceiveOnly);
        }

        protected bool ValidateIndividualAddress(string address, out string message)
        {
            message = string.Empty;
            // Fails with the localized message for null, empty, or text that
            // PhysicalAddressValidator rejects in its no-spaces form. The value set in the
            // constructor goes through the same check.
            bool isValid = !string.IsNullOrEmpty(address) && PhysicalAddressValidator.IsPhysicalAddressWithoutSpaces(address);

            if (!isValid)
            {
                message = LocalizableStrings.Messages["InvalidIndividualAddress"].ToString();
            }

            return isValid;
        }
    }
}
