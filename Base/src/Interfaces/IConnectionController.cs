/*
 * The program's single device connection: opens and closes it and holds what was learned about
 * the connected device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using lanleLor.Base.EventHandlers;

namespace lanleLor.Base.Interfaces
{
    /// <summary>
    /// Derives from INotifyPropertyChanged, so WPF bindings can observe its properties through the
    /// PropertyChanged event.
    /// </summary>
    public interface IConnectionController : INotifyPropertyChanged
    {
        event EventHandler<ConnectionEstablishedEventArgs> ConnectionEstablished;
        event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;
        /// <summary>
        /// Handlers get a plain bool with this event instead of an EventArgs object.
        /// </summary>
        event EventHandler<bool> WriteModeEnabled;
        event EventHandler SelectedChannelChanged;

        /// <summary>
        /// A ushort, the same type IExtensionsManager.SetMatchingExtension takes when it picks the
        /// extension for a device.
        /// </summary>
        ushort DeviceType { get; }
        string DeviceAddress { get; set; }
        string ApplicationVersion { get; }
        bool DeviceHasAnApplicationObject { get; }
        bool IsConnected { get; }
        string SelectedConnectionName { get; set; }
        IConnectionInterface SelectedConnectionInterface { get; set; }
        int SelectedChannel { get; set; }
        /// <summary>
        /// The same ICommunicationController type that IExtension's connection-time methods
        /// receive.
        /// </summary>
        ICommunicationController CommunicationController { get; }
        ConnectionMode ConnectionMode { get; }
        /// <summary>
        /// Exposed as ICommand so WPF views can bind controls to writing.
        /// </summary>
        ICommand Write { get; }
        ICommand CommonWrite { get; }

        /// <summary>
        /// The result says whether the connection is open; when it is not, it carries a
        /// MediationResult and an error message.
        /// </summary>
        OpenConnectionResult OpenConnection(string address, string connectionName = "");
        void CloseConnection();
        void CloseNotCorrectlyOpenedConnection();
        void ReadOnlyMode(bool enable);
        void ChangeCommunicationMedium();
        void RestoreSettings();
        /// <summary>
        /// Starts (again) the reading of the device properties.
        /// </summary>
        void RefreshProperties();
        void ForceImmediateDisconnection(string message);
        IEnumerable<string> ScanForAvailableDevices();
        /// <summary>
        /// The Task form lets a UI-thread caller await the scan instead of blocking on it.
        /// </summary>
        Task<IEnumerable<string>> ScanForAvailableDevicesAsync();
    }
}
