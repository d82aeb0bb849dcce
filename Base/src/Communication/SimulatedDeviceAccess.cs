/*
 * Device access in simulation mode: the device is the SimulatedDevice of a loaded extension.
 * OpenConnection picks the extension whose simulated device answers to the address (its product
 * line); reads and writes then go to that simulated device. The program-wide properties that
 * extensions register (e.g. "Application") are read by name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Knx.Bus.Common;
using Knx.Falcon;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Utils;

namespace lanleLor.Communication
{
    public class SimulatedDeviceAccess : IDeviceAccess
    {
        private readonly IExtensionsManager _extensionsManager;
        private SimulatedDevice _device;

        public SimulatedDeviceAccess(IExtensionsManager extensionsManager)
        {
            _extensionsManager = extensionsManager;
        }

        public IndividualAddress IndividualAddress { get; private set; }

        public OpenConnectionResult OpenConnection(ConnectionConfiguration connectionConfiguration, string address)
        {
            return OpenConnection((IConnectionInterface)connectionConfiguration, address);
        }

        public OpenConnectionResult OpenConnection(IConnectionInterface connectionInterface, string address)
        {
            var device = _extensionsManager.LoadedExtensions
                .Select(extension => extension.SimulatedDevice)
                .FirstOrDefault(simulatedDevice => simulatedDevice != null && simulatedDevice.Address == address);
            if (device == null)
            {
                return new OpenConnectionResult
                {
                    IsConnected = false,
                    ErrorMessage = $"No simulated device {address}",
                    OpenConnectionRequesStatus = MediationResult.NotSupportedDevice
                };
            }
            _device = device;
            return new OpenConnectionResult { IsConnected = true, OpenConnectionRequesStatus = MediationResult.Success };
        }

        public void CloseConnection()
        {
            _device = null;
        }

        /// <summary>
        /// The simulated device of the connected extension; after connecting, the extension that
        /// the program loaded for it.
        /// </summary>
        private SimulatedDevice Device
        {
            get
            {
                var device = _extensionsManager.CurrentlyLoadedExtension?.SimulatedDevice ?? _device;
                if (device == null)
                    throw new InvalidOperationException("No simulated device is connected.");
                return device;
            }
        }

        public byte[] ReadProperty(DeviceInfoProperty property, int startIndex, int numberOfElements)
        {
            return Device.Read(property.Name)?.ConvertToByteArray();
        }

        /// <summary>
        /// Bytes come back as a new array on every read, as a device answers each read with a new
        /// frame, so the data a cyclic read stores reports the change.
        /// </summary>
        public object ReadPropertyValue(DeviceInfoProperty property, int channel)
        {
            var value = Device.Read(property, (byte)channel);
            return value is byte[] bytes ? (byte[])bytes.Clone() : value;
        }

        public object ReadPropertyValueFromAllChannels(DeviceInfoProperty property)
        {
            return Device.ReadFromAllChannels(property);
        }

        public void WriteProperty(DeviceInfoProperty property, int channel, byte[] data)
        {
            Device.Write(property, (byte)channel, data);
        }

        public byte[] ReadMemory(uint startAddress, int count)
        {
            throw new InvalidOperationException("The simulated device has no memory to read.");
        }

        public bool GetProgrammingMode()
        {
            return Device.ProgrammingMode;
        }

        public BusConnectionState TestConnection(ConnectorParameters connectorParameters)
        {
            return BusConnectionState.Connected;
        }

        public Task<TimeSpan> MasterResetAsync(IConnectionInterface connectionInterface, string address)
        {
            Device.Reset();
            return Task.FromResult(TimeSpan.Zero);
        }
    }
}
