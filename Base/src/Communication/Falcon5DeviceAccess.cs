/*
 * Device access over the KNX bus through the Falcon SDK's bus connection. Each exchange names the
 * device by the individual address given to OpenConnection. Where the bus connection cannot be
 * opened, OpenConnection throws with the bus's message, and every exchange without an open
 * connection throws as well.
 */
using System;
using System.Threading.Tasks;
using Knx.Bus.Common;
using Knx.Falcon;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication
{
    public class Falcon5DeviceAccess : IDeviceAccess
    {
        /// <summary>
        /// Null while no connection is open; the Bus property throws in that state.
        /// </summary>
        private KnxBus _bus;
        /// <summary>
        /// The device's address as given to OpenConnection, passed as a string to every exchange.
        /// </summary>
        private string _deviceAddress;

        public IndividualAddress IndividualAddress { get; private set; }

        public OpenConnectionResult OpenConnection(ConnectionConfiguration connectionConfiguration, string address)
        {
            return OpenConnection((IConnectionInterface)connectionConfiguration, address);
        }

        public OpenConnectionResult OpenConnection(IConnectionInterface connectionInterface, string address)
        {
            // Any open connection is closed first, so at most one bus is held.
            CloseConnection();
            var bus = new KnxBus($"{connectionInterface?.Type} {connectionInterface?.Name} {connectionInterface?.Address}");
            bus.Connect();
            // The bus is stored only after Connect returns. A failed connect therefore leaves no
            // connection open, and later exchanges throw.
            _bus = bus;
            _deviceAddress = address;
            IndividualAddress = new IndividualAddress(address);
            // Reaching this line always reports success; failures surface as exceptions instead.
            return new OpenConnectionResult { IsConnected = true, OpenConnectionRequesStatus = MediationResult.Success };
        }

        public void CloseConnection()
        {
            // When no connection is open, this only resets the field.
            _bus?.Dispose();
            _bus = null;
        }

        public byte[] ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements)
        {
            return Bus.ReadProperty(_deviceAddress, property.ObjectId, property.PropertyId, startIndex, numberOfElements);
        }

        public object ReadPropertyValue(DeviceInfoProperty property, int channel)
        {
            // At least one element is read: a property with Elements 0 reads 1.
            return ReadProperty(property, StartIndex(property, channel), Math.Max((int)property.Elements, 1));
        }

        public object ReadPropertyValueFromAllChannels(DeviceInfoProperty property)
        {
            // Starts at channel 0's first element and reads the same count as a single-channel
            // read.
            return ReadProperty(property, StartIndex(property, 0), Math.Max((int)property.Elements, 1));
        }

        public void WriteProperty(DeviceInfoProperty property, int channel, byte[] data)
        {
            // The data is written from the channel's start index; its length decides how much is
            // written.
            Bus.WriteProperty(_deviceAddress, property.ObjectId, property.PropertyId, StartIndex(property, channel), data);
        }

        public byte[] ReadMemory(uint startAddress, int count)
        {
            return Bus.ReadMemory(_deviceAddress, startAddress, count);
        }

        public bool GetProgrammingMode()
        {
            return Bus.ReadProgrammingMode(_deviceAddress);
        }

        public void WriteGroupValue(GroupAddress groupAddress, byte[] value)
        {
            Bus.WriteGroupValue(groupAddress.ToString(), value);
        }

        public BusConnectionState TestConnection(ConnectorParameters connectorParameters)
        {
            // Uses its own bus, independent of the connection opened by OpenConnection.
            using (var bus = new KnxBus(connectorParameters?.ToString()))
            {
                // The test passes when the interface connects and is closed again.
                bus.Connect();
                bus.Disconnect();
                return bus.IsConnected ? BusConnectionState.Connected : BusConnectionState.Closed;
            }
        }

        public Task<TimeSpan> MasterResetAsync(IConnectionInterface connectionInterface, string address)
        {
            // Runs on the thread pool with its own bus, which is disposed before the time is
            // taken. The returned span therefore covers connecting, the reset and closing.
            return Task.Run(() =>
            {
                var started = DateTime.Now;
                using (var bus = new KnxBus($"{connectionInterface?.Type} {connectionInterface?.Name} {connectionInterface?.Address}"))
                {
                    bus.Connect();
                    bus.ResetDevice(address);
                }
                return DateTime.Now - started;
            });
        }

        private KnxBus Bus
        {
            get
            {
                // Every exchange goes through this property, so none is attempted without an open
                // connection.
                if (_bus == null)
                    throw new InvalidOperationException("No connection to a KNX device is open.");
                return _bus;
            }
        }

        /// <summary>
        /// Elements count from 1; a channel property's channel c starts ChannelOffset elements
        /// further for each channel.
        /// </summary>
        private static int StartIndex(DeviceInfoProperty property, int channel)
        {
            // Example: Index 0 counts as 1. Index 5 with ChannelOffset 3 gives 5 for channel 0 and
            // 11 for channel 2.
            return Math.Max(property.Index, 1) + channel * property.ChannelOffset;
        }
    }
}
