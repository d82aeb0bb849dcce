/*
 * Access to the connected device: opening and closing the connection and reading and writing its
 * properties, on the bus or on the simulated device.
 */
using System;
using System.Threading.Tasks;
using Knx.Bus.Common;
using Knx.Falcon;

namespace lanleLor.Base.Interfaces.Communication
{
    public interface IDeviceAccess
    {
        IndividualAddress IndividualAddress { get; }

        OpenConnectionResult OpenConnection(ConnectionConfiguration connectionConfiguration, string address);
        OpenConnectionResult OpenConnection(IConnectionInterface connectionInterface, string address);
        void CloseConnection();

        /// <summary>
        /// Reads numberOfElements elements of the property from startIndex (1 = first element).
        /// </summary>
        byte[] ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements);

        /// <summary>
        /// Reads the property's value for a channel (0 for properties without channels).
        /// </summary>
        object ReadPropertyValue(DeviceInfoProperty property, int channel);

        /// <summary>
        /// Reads the property's values of all channels at once.
        /// </summary>
        object ReadPropertyValueFromAllChannels(DeviceInfoProperty property);

        void WriteProperty(DeviceInfoProperty property, int channel, byte[] data);

        byte[] ReadMemory(uint startAddress, int count);

        bool GetProgrammingMode();

        BusConnectionState TestConnection(ConnectorParameters connectorParameters);

        Task<TimeSpan> MasterResetAsync(IConnectionInterface connectionInterface, string address);
    }
}
