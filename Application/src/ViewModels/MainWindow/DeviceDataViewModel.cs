/*
 * Keeps the window's device caption, application name and device type in step with the connection
 * and with loaded extensions. The device name is set as soon as an extension loads. The
 * application name waits for that extension's initialized event, and the handler unsubscribes
 * itself after running once. The hexadecimal device type and the connected device are refreshed
 * each time a connection is established. ConnectedDevice is computed on every read, so only the
 * change notification has to be raised.
 */
using System;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Base.EventHandlers;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class DeviceDataViewModel : ViewModelBase
    {
        private string _device;
        private string _deviceType;
        private string _applicationName;
        private readonly ISimulationMode _simulationMode;
        private readonly IConnectionController _connectionController;

        public string ConnectedDevice 
        { 
            get 
            {
                // In simulation mode the selected simulated device is shown instead of the live
                // connection's device address.
                return _simulationMode.IsEnabled ? _simulationMode.SelectedDevice : _connectionController.DeviceAddress; 
            } 
        }

        public string Device
        {
            get { return _device; }
            private set
            {
                _device = value;
                OnPropertyChanged(nameof(Device));
            }
        }

        public string ApplicationName
        {
            get { return _applicationName; }
            private set
            {
                _applicationName = value;
                OnPropertyChanged(nameof(ApplicationName));
            }
        }

        public string DeviceType
        {
            get { return _deviceType; }
            private set
            {
                _deviceType = value;
                OnPropertyChanged(nameof(DeviceType));
            }
        }

        public DeviceDataViewModel(IConnectionController connectionController, ISimulationMode simulationMode, IExtensionsManager extensionsManager)
        {
            _connectionController = connectionController;
            _connectionController.ConnectionEstablished += ConnectionControllerConnectionEstablished;
            _simulationMode = simulationMode;

            extensionsManager.ExtensionLoaded += ExtensionsManagerExtensionLoaded;
        }

        /// <summary>
        /// A null extension is ignored, so Device keeps its previous value and nothing is
        /// subscribed.
        /// </summary>
        private void ExtensionsManagerExtensionLoaded(object sender, IExtension extension)
        {
            if (extension == null)
            {
                return;
            }

            Device = extension.DeviceBrandingData.DeviceName;
            // Subscribing here means the application name is taken from the extension that was
            // loaded, once its initialization has finished.
            extension.ExtensionInitialized += ExtensionInitialized;            
        }

        private void ExtensionInitialized(object sender, EventArgs e)
        {
            if(sender is IExtension extension)
            {
                // With an application name of "App" and version "1.0" this gives "App/1.0". With
                // no application name it gives just the version. When the version is also null it
                // gives "".
                ApplicationName = !string.IsNullOrEmpty(extension.DeviceBrandingData.ApplicationName)
                    ? extension.DeviceBrandingData.ApplicationName + "/" + _connectionController.ApplicationVersion
                    : _connectionController.ApplicationVersion ?? "";

                // Detaching after the first call means a repeated initialized event from the same
                // extension does not rebuild the name.
                extension.ExtensionInitialized -= ExtensionInitialized;
            }
        }

        private void ConnectionControllerConnectionEstablished(object sender, ConnectionEstablishedEventArgs e)
        {
            // Formats the device type as four or more uppercase hex digits after "0x", so 42
            // becomes "0x002A". ConnectedDevice is notified because its source changed with the
            // new connection.
            DeviceType = string.Format("0x{0:X4}", _connectionController.DeviceType);
            OnPropertyChanged(nameof(ConnectedDevice));
        }
    }

}
