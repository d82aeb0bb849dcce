/*
 * The settings view of one connection type (USB, IP tunnelling, IP routing).
 */
using lanleLor.Base;

namespace lanleLor.Application.ViewModels.Connection.Configuration
{
    public interface IConnectionConfigurationViewModel
    {
        bool HasValidationErrors { get; }

        string this[string columnName] { get; }

        void ResetConnectionParams();

        void DiscoverAvailableDevices();

        void UpdateSelectedConnectionWithDeviceData(ConnectionInterface device);
    }
}
