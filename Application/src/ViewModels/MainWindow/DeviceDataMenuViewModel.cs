/*
 * Offers the device-data menu entry only while a connection is open. The base menu gets the
 * localized caption and a new DeviceDataViewModel, and the connection events add or remove this
 * item through the menu items manager.
 */
using lanleLor.Application.Localization;
using lanleLor.Base;
using lanleLor.Base.EventHandlers;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class DeviceDataMenuViewModel : MenuViewModel
    {
        readonly IMenuItemsManager _menuItemsManager;

        public DeviceDataMenuViewModel(IConnectionController connectionController, 
                                       IMenuItemsManager menuItemsManager,
                                       ISimulationMode simulationMode, 
                                       IExtensionsManager extensionsManager) 
            : base(LocalizableStrings.Messages["DeviceData"].ToString(), new DeviceDataViewModel(connectionController, simulationMode, extensionsManager))
        {
            _menuItemsManager = menuItemsManager;
            connectionController.ConnectionEstablished += ConnectionControllerConnectionEstablished;
            connectionController.ConnectionClosed += ConnectionControllerConnectionClosed;
        }

        void ConnectionControllerConnectionEstablished(object sender, ConnectionEstablishedEventArgs e)
        {
            // Removing before adding keeps a repeated ConnectionEstablished from listing the entry
            // twice.
            _menuItemsManager.Remove(this);
            _menuItemsManager.Add(this);
        }

        void ConnectionControllerConnectionClosed(object sender, ConnectionClosedEventArgs e)
        {
            // When the connection closes, the entry is removed, and the next established
            // connection adds it back.
            _menuItemsManager.Remove(this);
        }
    }
}
