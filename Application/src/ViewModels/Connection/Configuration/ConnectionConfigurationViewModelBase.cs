/*
 * Common base for the connection setup view models of each type. It wraps a
 * ConnectionConfiguration that subclasses read and write through their properties. It exposes
 * validation through HasValidationErrors and the string indexer and passes every revalidation up
 * to a parent IValidable. The virtual members are empty defaults that subclasses override for
 * resetting, device selection and discovery.
 */
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Communication.Interfaces;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public abstract class ConnectionConfigurationViewModelBase : ViewModelBase, IConnectionConfigurationViewModel, IValidable
    {
        protected readonly ConnectionConfiguration ConnectionConfiguration;
        protected readonly IConnectionsManagerService ConnectionsManagerService;
        private readonly IValidable _validableParent;
        /// <summary>
        /// Bound to show that device discovery is running; subclasses raise and clear it around
        /// their scans.
        /// </summary>
        private bool _isScanning;

        public bool IsScanning
        {
            get { return _isScanning; }
            set
            {
                _isScanning = value;
                OnPropertyChanged("IsScanning");
            }
        }

        public virtual bool HasValidationErrors { get; protected set; }

        public virtual string this[string columnName]
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Leaves ConnectionsManagerService and the parent null; RefreshValidation needs the parent
        /// set by the other overload.
        /// </summary>
        protected ConnectionConfigurationViewModelBase(ConnectionConfiguration connectionConfiguration)
        {
            ConnectionConfiguration = connectionConfiguration;
        }

        protected ConnectionConfigurationViewModelBase(ConnectionConfiguration connectionConfiguration, IConnectionsManagerService connectionsManagerService, IValidable validableParent) 
            : this(connectionConfiguration)
        {
            ConnectionsManagerService = connectionsManagerService;
            _validableParent = validableParent;
        }

        public ICommand RefreshConnections { get; protected set; }

        public virtual void ResetConnectionParams()
        { }

        public virtual string Validate()
        {
            return string.Empty;
        }

        /// <summary>
        /// Raises the change for HasValidationErrors first so that bindings read the computed value
        /// again, then lets the parent reevaluate its own state.
        /// </summary>
        public virtual void RefreshValidation()
        {
            OnPropertyChanged("HasValidationErrors");
            _validableParent.RefreshValidation();
        }

        public virtual void UpdateSelectedConnectionWithDeviceData(ConnectionInterface device)
        { }

        public virtual void DiscoverAvailableDevices()
        { }
    }
}
