// Stand-in for the KNX Falcon SDK's bus connection (the SDK is not served). It finds no KNX
// interface and reaches no device: connecting fails with a clear message, and so does every
// exchange with a device, since no connection is ever open. The program's own simulation mode is
// the device here.
using System;

namespace Knx.Falcon
{
    public class KnxBus : IDisposable
    {
        private readonly string _connection;

        public KnxBus(string connection)
        {
            _connection = connection;
        }

        public bool IsConnected => false;

        public void Connect()
        {
            throw new ConnectorException(
                $"No KNX interface found for '{_connection}': this build has no KNX bus connection; use the simulation mode.",
                ConnectorErrorCause.InterfaceNotFound);
        }

        public void Disconnect()
        {
        }

        public byte[] ReadProperty(string deviceAddress, byte objectIndex, byte propertyId, int startIndex, int numberOfElements)
        {
            throw NotConnected(deviceAddress);
        }

        public void WriteProperty(string deviceAddress, byte objectIndex, byte propertyId, int startIndex, byte[] data)
        {
            throw NotConnected(deviceAddress);
        }

        public byte[] ReadMemory(string deviceAddress, uint startAddress, int count)
        {
            throw NotConnected(deviceAddress);
        }

        public bool ReadProgrammingMode(string deviceAddress)
        {
            throw NotConnected(deviceAddress);
        }

        public void ResetDevice(string deviceAddress)
        {
            throw NotConnected(deviceAddress);
        }

        public void WriteGroupValue(string groupAddress, byte[] value)
        {
            throw NotConnected(groupAddress);
        }

        private InvalidOperationException NotConnected(string address)
        {
            return new InvalidOperationException(
                $"Device {address} cannot be reached: no KNX bus connection is open on '{_connection}'.");
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
