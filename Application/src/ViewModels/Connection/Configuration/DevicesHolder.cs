/*
 * Holds the discovered devices and the chosen one for a configuration view model. Setting the
 * selection first pushes the device data into the owner and then raises the change, so the
 * configuration already holds the device's values when bindings react. A null selection is also
 * passed to the owner, and the owners shown here ignore it.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public class DevicesHolder : ViewModelBase
    {
        private IEnumerable<ConnectionInterface> _availableDevices;
        private ConnectionInterface _selectedConnectionInterface;
        private readonly IConnectionConfigurationViewModel _owner;

        public DevicesHolder(IConnectionConfigurationViewModel owner)
        {
            _owner = owner;
        }

        public IEnumerable<ConnectionInterface> AvailableDevices
        {
            get { return _availableDevices; }
            set
            {
                _availableDevices = value;
                OnPropertyChanged("AvailableDevices");
            }
        }

        public ConnectionInterface SelectedConnectionInterface
        {
            get { return _selectedConnectionInterface; }
            set
            {
                _selectedConnectionInterface = value;
                _owner.UpdateSelectedConnectionWithDeviceData(_selectedConnectionInterface);
                OnPropertyChanged("SelectedConnectionInterface");
            }
        }
    }
}
