/*
 * Simulates an IPR/S 3.1.1 device in memory, for exercising the unicast table and firmware update
 * screens. It is created with a given IP and MAC, reports fixed firmware data and unicast state,
 * and always offers an update. Its unicast operations change only the local GroupName and
 * UnicastAddresses values, raising change notifications, and always return Success without
 * contacting any device.
 */
using System.Net;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;
using System.Collections.Generic;
using System.Linq;
using System;
using lanleLor.Ip.IPRS30.MonitoringAndControl;

namespace lanleLor.Ip.Devices
{
    class Iprs311SimulatedDevice : IpssDeviceBase, IUnicastDevice
    {
        /// <summary>
        /// The base receives null in place of a communication object; the unicast table starts
        /// empty and RawData holds an empty string.
        /// </summary>
        public Iprs311SimulatedDevice(IPAddress ipAddress, MACAddress macAddress) : base(null)
        {

            IPAddress = ipAddress;
            MAC = macAddress;
            DeviceType = DeviceType.Iprs311;
            DeviceTypeRendered = "DRAVEVIO IPR/S 3.1.1";
            HasUnicastTable = true;
            CanBeAddedToUnicastTable = true;
            UnicastAddresses = new string[0];
            RawData = new RawData{Data = string.Empty};
        }

        private string[] _unicastAddresses;

        public UnicastGroup UnicastGroup
        {
            get { return _unicastGroup; }
            set { _unicastGroup = value; OnPropertyChanged(()=>UnicastGroup); }
        }

        public UnicastState UnicastState { get { return UnicastState.UnicastIsActive; } }
        public bool IsInUnicastGroup { get { return _unicastGroup != null; } }
        /// <summary>
        /// Fixed at 9; none of the methods below compare the list length against it.
        /// </summary>
        public int NumberOfSupportedUnicastAddresses { get { return 9; } }

        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; OnPropertyChanged(()=>GroupName); }
        }
        
        public string[] UnicastAddresses
        {
            get { return _unicastAddresses; }
            set { _unicastAddresses = value; OnPropertyChanged(()=>UnicastAddresses); }
        }

        public string EcuFwVersion { get { return "0.72"; } }
        public string IpCpuFwVersion { get; private set; }
        private UnicastGroup _unicastGroup;

        public int EstimatedUpdateTime
        {
            get { return 460; }
        }

        public override void UpdateFirmwareStatus(IEnumerable<IFirmware> firmwares)
        {
            // Ignores the list passed in, so the device shows an update as available whatever
            // firmwares exist.
            FirmwareStatus = FirmwareStatus.UpdateAvailable;
        }

        public UpdateLog LastUpdateLog { get; private set; }

        public void RefreshProperties() { }

        /// <summary>
        /// Both SetUnicastAddresses overloads return Success and leave UnicastAddresses unchanged.
        /// </summary>
        public SetUnicastAddressesResult SetUnicastAddresses(params IPAddress[] ipAddresses)
        {
            return SetUnicastAddressesResult.Success;
        }

        public SetUnicastAddressesResult SetUnicastAddresses(IEnumerable<string> ipAddressesWithPorts)
        {
            return SetUnicastAddressesResult.Success;
        }

        public SetUnicastAddressesResult AddIPAddressToUnicastAddresses(params IPAddress[] ipAddress)
        {
            // Appends without removing duplicates: ["a"] plus a and b gives ["a", "a", "b"].
            UnicastAddresses = new List<string>(UnicastAddresses).Concat(ipAddress.Select((ip) => ip.ToString())).ToArray();
            return SetUnicastAddressesResult.Success;
        }

        public SetUnicastAddressesResult HandleUnicastAddressesAssignment(IEnumerable<IUnicastDevice> ipDevices, string unicastGroupName)
        {
            GroupName = unicastGroupName;
            // Lists every given device except this one and then adds one fixed extra entry. From
            // devices A, B and C, device A gets B, C and the fixed entry. The selection is cleared
            // afterwards.
            UnicastAddresses = ipDevices.Where((ipDevice) => !ipDevice.IPAddress.Equals(IPAddress)).Select((ipDevice) => ipDevice.IPAddress.ToString()).Concat(new[]{"192.168.1.30"}).ToArray();
            IsSelected = false;
            return SetUnicastAddressesResult.Success;
        }

        public SetUnicastAddressesResult RemoveAddressesFromUnicastTable(IEnumerable<IPAddress> ipAddresses)
        {
            // Except drops the given addresses and also any repeats, so ["a", "a", "b"] minus b
            // becomes ["a"].
            UnicastAddresses = new List<string>(UnicastAddresses).Except(ipAddresses.Select((ip) => ip.ToString())).ToArray();
            return SetUnicastAddressesResult.Success;
        }

        public SetUnicastAddressesResult RemoveFromUnicastGroup()
        {
            GroupName = string.Empty;
            UnicastAddresses = new string[0];
            // Clearing the group makes IsInUnicastGroup false.
            UnicastGroup = null;
            return SetUnicastAddressesResult.Success;
        }
    }
}
