/*
 * Shows or hides the device-related menus by switching a bindable Visibility value when the
 * connection controller reports that a device connection has opened or closed. Bindings learn of
 * each change through PropertyChanged, and the parent MainWindowViewModel is exposed for bindings
 * that need it.
 */
namespace lanleLor.Application.ViewModels.MainWindow
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Base.EventHandlers;
    using Base.Interfaces;

    public class NavigationMenuContent : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public MainWindowViewModel MainWindowViewModel { get; }

        /// <summary>
        /// Starts Collapsed, so the menus stay hidden until the first ConnectionEstablished event
        /// arrives.
        /// </summary>
        private Visibility _deviceRelatedMenusVisibility = Visibility.Collapsed;

        public Visibility DeviceRelatedMenusVisibility
        {
            get => _deviceRelatedMenusVisibility;
            private set
            {
                _deviceRelatedMenusVisibility = value;
                // Raised on every assignment, even when the value is unchanged, such as two
                // establish events in a row.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeviceRelatedMenusVisibility)));
            }
        }

        public NavigationMenuContent(MainWindowViewModel mainWindowViewModel, IConnectionController connectionController)
        {
            MainWindowViewModel = mainWindowViewModel;

            // The subscriptions are made only here, so if a connection is already open when this
            // object is built, the menus stay collapsed until the next establish event.
            connectionController.ConnectionEstablished += ConnectionControllerConnectionEstablished;
            connectionController.ConnectionClosed += ConnectionControllerConnectionClosed;
        }

        private void ConnectionControllerConnectionClosed(object sender, ConnectionClosedEventArgs e)
        {
            DeviceRelatedMenusVisibility = Visibility.Collapsed;
        }

        private void ConnectionControllerConnectionEstablished(object sender, ConnectionEstablishedEventArgs e)
        {
            DeviceRelatedMenusVisibility = Visibility.Visible;
        }
    }
}
