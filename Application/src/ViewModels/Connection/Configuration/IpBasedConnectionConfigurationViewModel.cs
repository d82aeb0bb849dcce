/*
 * Adds address and port editing to configurations that connect over IP, storing both straight in
 * the wrapped ConnectionConfiguration and marking the port as specified. Validation here only
 * requires a non-empty address: HasValidationErrors and the Address column of the IDataErrorInfo
 * indexer run the same check. Changing the address calls RefreshValidation so that the parent
 * updates too. Choosing a device copies its address and port in.
 */
using System;
using System.ComponentModel;
using lanleLor.Application.Localization;
using lanleLor.Base;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public abstract class IpBasedConnectionConfigurationViewModel : ConnectionConfigurationViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Passes no connections manager service, so view models built through this overload have a
        /// null ConnectionsManagerService.
        /// </summary>
        protected IpBasedConnectionConfigurationViewModel(ConnectionConfiguration connectionConfiguration, IValidable validableParent)
            : base(connectionConfiguration, null, validableParent)
        {
            connectionConfiguration.PortSpecified = true;
        }

        protected IpBasedConnectionConfigurationViewModel(ConnectionConfiguration connectionConfiguration, IConnectionsManagerService connectionsManagerService, IValidable validableParent) 
            : base(connectionConfiguration, connectionsManagerService, validableParent)
        {
            connectionConfiguration.PortSpecified = true;
        }

        public String Address
        {
            get { return ConnectionConfiguration.Address; }
            set
            {
                ConnectionConfiguration.Address = value;
                OnPropertyChanged("Address");
                RefreshValidation();
            }
        }

        /// <summary>
        /// Unlike Address, setting Port does not revalidate, since no rule here checks the port.
        /// </summary>
        public UInt16 Port
        {
            get { return ConnectionConfiguration.Port; }
            set
            {
                ConnectionConfiguration.Port = value;
                OnPropertyChanged("Port");
            }
        }

        public string Error { get; protected set; }

        public override bool HasValidationErrors
        {
            get
            {
                string addressValidationMessage;

                return !ValidateAddress(Address, out addressValidationMessage);
            }
        }

        /// <summary>
        /// An empty address fails validation, so HasValidationErrors stays true until a new address
        /// is entered.
        /// </summary>
        public override void ResetConnectionParams()
        {
            Address = string.Empty;
        }

        /// <summary>
        /// Returns the error message for a bound property. Every other column yields an empty
        /// string, which means no error.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                if (columnName == "Address")
                {
                    ValidateAddress(Address, out result);
                }

                return result;
            }
        }

        /// <summary>
        /// A null device leaves the current address and port unchanged. Setting Address here also
        /// revalidates.
        /// </summary>
        public override void UpdateSelectedConnectionWithDeviceData(ConnectionInterface device)
        {
            base.UpdateSelectedConnectionWithDeviceData(device);

            if (device == null)
            {
                return;
            }

            Address = device.Address;
            Port = device.Port;
        }

        /// <summary>
        /// Returns false with the localized InvalidAddress message for null or empty input, as
        /// after ResetConnectionParams. Any other text, even spaces, passes with an empty message.
        /// </summary>
        protected bool ValidateAddress(string address, out string message)
        {
            message = string.Empty;
            
            if (string.IsNullOrEmpty(address))
            {
                message = LocalizableStrings.Messages["InvalidAddress"].ToString();
                return false;
            }

            return true;
        }
    }
}
