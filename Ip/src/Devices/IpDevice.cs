/*
 * The common part of every IP device: what discovery filled in (addresses, names, firmware
 * version, programming mode, the raw response), the selection flag and the actions, which go
 * through the device's communication. Two devices are the same when their IP and MAC addresses
 * are. FillFromDiscoveryResponse reads the "key=value" lines of a discovery response.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Ip.Devices
{
    /// <summary>
    /// Holds a discovered device's data and actions for the UI. A discoverer creates a subclass
    /// instance, calls FillFromDiscoveryResponse with the answer text and then UpdateFirmwareStatus
    /// with the local firmwares. Subclass constructors set the Can/Has flags, and the action
    /// methods check those flags before calling DeviceComunication with IPAddress.
    /// </summary>
    public abstract class IpDevice : NotifyPropertyChanged, IIPDevice
    {
        private bool _isSelected;
        private FirmwareStatus _firmwareStatus;
        private string _deviceName;

        protected IpDevice(IIPDeviceComunication deviceComunication)
        {
            // The communication may be null; BlinkLedOnDevice and ResetDevice then return false
            // without sending anything unless a subclass overrides them.
            DeviceComunication = deviceComunication;
        }

        protected IIPDeviceComunication DeviceComunication { get; }

        public IPAddress IPAddress { get; set; }
        public IPAddress IPAddressUsedToFindDevice { get; set; }
        public MACAddress MAC { get; set; }
        public DeviceType DeviceType { get; set; }
        public string DeviceTypeRendered { get; set; }
        public IndividualAddress IndividualAddress { get; set; }
        public string FirmwareVersion { get; set; }
        public bool ProgrammingMode { get; set; }
        public string ProgrammingModeRendered => ProgrammingMode ? "On" : "Off";
        public RawData RawData { get; set; }

        public string DeviceName
        {
            get { return _deviceName; }
            // Only DeviceName, IsSelected and FirmwareStatus raise PropertyChanged; setting the
            // other properties notifies no one.
            set { _deviceName = value; OnPropertyChanged(nameof(DeviceName)); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

        public FirmwareStatus FirmwareStatus
        {
            get { return _firmwareStatus; }
            set { _firmwareStatus = value; OnPropertyChanged(nameof(FirmwareStatus)); }
        }

        public bool CanReset { get; protected set; }
        public bool CanBlinkLed { get; protected set; }
        public bool CanUpdateFirmware { get; protected set; }
        public bool HasWebsite { get; protected set; }
        public bool HasUnicastTable { get; protected set; }
        public bool CanBeAddedToUnicastTable { get; protected set; }

        /// <summary>
        /// Null until IPAddress is set; otherwise an http URI with the address as host and no
        /// explicit port.
        /// </summary>
        public Uri WebSiteUri => IPAddress == null ? null : new UriBuilder(Uri.UriSchemeHttp, IPAddress.ToString()).Uri;

        public virtual bool BlinkLedOnDevice()
        {
            return CanBlinkLed && DeviceComunication != null && DeviceComunication.BlinkLed(IPAddress);
        }

        public virtual bool ResetDevice()
        {
            return CanReset && DeviceComunication != null && DeviceComunication.Reset(IPAddress);
        }

        public void OpenWebSite()
        {
            if (!HasWebsite || WebSiteUri == null)
            {
                return;
            }
            // A failure to open the page is logged, not thrown, so the caller gets no signal.
            try
            {
                Process.Start(WebSiteUri.ToString());
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogError(e, "Failed to open the web page of {0}", IPAddress);
            }
        }

        /// <summary>
        /// Marks an update as available when a local firmware for this type is newer than the
        /// device's version.
        /// </summary>
        public virtual void UpdateFirmwareStatus(IEnumerable<IFirmware> firmwares)
        {
            // System.Version needs two to four numeric parts, so a missing or free-form version
            // gives Unknown without looking at the firmwares.
            if (!System.Version.TryParse(FirmwareVersion ?? string.Empty, out var current))
            {
                FirmwareStatus = FirmwareStatus.Unknown;
                return;
            }
            // A file counts only with the same type and a strictly greater version: device 1.2.0
            // with file 1.3.0 gives UpdateAvailable, equal versions give UpToDate, and file 1.2.0
            // is newer than a device reporting 1.2.
            FirmwareStatus = (firmwares ?? Enumerable.Empty<IFirmware>())
                .Any(f => f.DesignatedDeviceType == DeviceType && f.EcuVersion > current)
                ? FirmwareStatus.UpdateAvailable
                : FirmwareStatus.UpToDate;
        }

        /// <summary>
        /// Lines of the form "key=value" (or "key: value"); known keys: name, ip, mac, ia,
        /// firmware, progmode.
        /// </summary>
        public virtual void FillFromDiscoveryResponse(IPAddress sender, string response, IPAddress localIpAddress)
        {
            // The sender is stored first so that an ip line in the text can replace it;
            // IPAddressUsedToFindDevice keeps the local address the request went out from.
            RawData = new RawData { Data = response };
            IPAddress = sender;
            IPAddressUsedToFindDevice = localIpAddress;
            foreach (var line in response.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first '=' or ':' splits the line, so a mac line written with a colon keeps
                // all the colons of its value.
                var separator = line.IndexOfAny(new[] { '=', ':' });
                // -1 (no separator) and 0 (empty key) both skip the line.
                if (separator <= 0)
                {
                    continue;
                }
                // Keys are trimmed and case-insensitive; unknown keys fall through the switch, and
                // a repeated key overwrites the earlier value.
                var key = line.Substring(0, separator).Trim().ToLowerInvariant();
                var value = line.Substring(separator + 1).Trim();
                // Malformed ip, mac or ia text throws FormatException; it is logged, that field
                // keeps its previous value, and the remaining lines are still read.
                try
                {
                    switch (key)
                    {
                        case "name": DeviceName = value; break;
                        case "ip": IPAddress = IPAddress.Parse(value); break;
                        case "mac": MAC = new MACAddress(value); break;
                        case "ia": IndividualAddress = new IndividualAddress(value); break;
                        case "firmware": FirmwareVersion = value; break;
                        // Only "1" or "on" in any case mean on; any other value turns programming
                        // mode off.
                        case "progmode": ProgrammingMode = value == "1" || value.Equals("on", StringComparison.OrdinalIgnoreCase); break;
                    }
                }
                catch (FormatException e)
                {
                    Logger.GetLogger().LogWarning("Ignoring the value of {0} in the response of {1}: {2}", key, sender, e.Message);
                }
            }
        }

        public override bool Equals(object obj)
        {
            // Accepts any IIPDevice, and the static Equals treats two nulls as equal, so two
            // devices lacking both IP and MAC compare equal.
            return obj is IIPDevice other && Equals(IPAddress, other.IPAddress) && Equals(MAC, other.MAC);
        }

        public override int GetHashCode()
        {
            return (IPAddress?.GetHashCode() ?? 0) ^ (MAC?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return $"{DeviceTypeRendered} {IPAddress}";
        }
    }
}
