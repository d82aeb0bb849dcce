/*
 * Wraps a connection interface, or a saved connection configuration, as a selectable list entry
 * with a category, a display label (NameWithAddress) and enabled/shown flags. Both public
 * constructors chain to the internal one, which sets defaults and builds the label before any
 * fields are copied, so each rebuilds the label at its end. The label format depends on Type, and
 * for IP entries it looks up the current IP of the configured network interface. Equality and
 * hashing extend the base with the label, and changes to IsSelected notify bound views.
 */
using System;
using System.ComponentModel;
using lanleLor.Base;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels.Connection
{
    public class ConnectionInterfaceWithCategory : ConnectionInterface, INotifyPropertyChanged
    {
        private bool _isSelected;
        /// <summary>
        /// Only the configuration constructor sets this, so IP entries built from a
        /// ConnectionInterface always show just the Name.
        /// </summary>
        private readonly string _networkInterfaceId;

        public string Category { get; internal set; }
        public string NameWithAddress { get; private set; }


        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ConnectionInterfaceWithCategory) obj);
        }

        protected bool Equals(ConnectionInterfaceWithCategory other)
        {
            // Two entries that the base considers equal still differ if their labels differ, for
            // example when a network interface IP resolved differently.
            return base.Equals(other) && String.Equals(NameWithAddress, other.NameWithAddress);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The unchecked block makes the multiply wrap instead of throwing on overflow; a
                // null label contributes 0.
                return (base.GetHashCode()*397) ^ (NameWithAddress != null ? NameWithAddress.GetHashCode() : 0);
            }
        }

        internal ConnectionInterfaceWithCategory(string category)
        {
            Category = category;
            this.IsEnabled = true;
            this.ShouldBeShown = true;
            // This runs before the chained constructors copy Type and the other fields, so they
            // must call it again.
            NameWithAddress = GenerateNameWithAddress();
        }

        public ConnectionInterfaceWithCategory(ConnectionConfiguration connectionConfiguration, string category) : this(category)
        {
            this.Name = connectionConfiguration.Name;
            this.Type = connectionConfiguration.Type;
            this.Address = connectionConfiguration.Address;
            this.Index = connectionConfiguration.Index;
            this.Port = connectionConfiguration.Port;
            this.ConnectionString = connectionConfiguration.ConnectionString;
            this._networkInterfaceId = connectionConfiguration.NetworkInterface;
            // This rebuild is required because the chained call ran while Type and
            // _networkInterfaceId were still unset.
            NameWithAddress = GenerateNameWithAddress();
        }

        public ConnectionInterfaceWithCategory(ConnectionInterface connectionInterface, string category) : this(category)
        {
            this.Name = connectionInterface.Name;
            this.Address = connectionInterface.Address;
            this.Type = connectionInterface.Type;
            this.Index = connectionInterface.Index;
            this.Port = connectionInterface.Port;
            this.SecureModeEnabled = connectionInterface.SecureModeEnabled;
            this.ConnectionString = connectionInterface.ConnectionString;
            // Secure-mode interfaces are listed but disabled, overriding the true set by the
            // chained constructor.
            this.IsEnabled = !SecureModeEnabled;
            NameWithAddress = GenerateNameWithAddress();
        }

        public bool IsEnabled { get; protected set; }
        public bool ShouldBeShown { get; protected set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // This raises the event on every set, even when the value is unchanged.
                OnPropertyChanged("IsSelected");
            }
        }

        private String GenerateNameWithAddress()
        {
            switch (this.Type)
            {
                // For example, Name "USB" with Address "COM3" gives "USB (COM3)".
                case ConnectionType.Serial:
                    return $"{this.Name} ({this.Address})";
                case ConnectionType.Falcon:
                    return $"{this.Name} ({this.Index})";
                case ConnectionType.Ip:
                {
                    // The label falls back to the bare Name when no interface id was configured or
                    // no IP was found for it.
                    if (_networkInterfaceId != null)
                    {
                        var networkUtils = new NetworkInterfaceUtils();
                        var actualIp = networkUtils.FindIpAddressOfNetworkInterface(_networkInterfaceId);
                        if (actualIp != null)
                        {
                            return $"{this.Name} ({actualIp})";
                        }
                        return this.Name;
                    }
                    return this.Name;
                }
                default:
                    // Any other connection type gets an empty label.
                    return String.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
