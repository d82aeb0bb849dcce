/*
 * A row of the IP devices list: the device, its selection (kept in step with the device's flag and
 * told to the tab), whether it may be selected, the checks of its address and the texts of its
 * unicast and firmware state. The actions go to the device.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.MonitoringAndControl;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;

namespace lanleLor.Ip.ViewModels
{
    public class IpDeviceViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by the factory and called with this row each time the device reports an IsSelected
        /// change, whether the change came from this row or elsewhere.
        /// </summary>
        private readonly Action<IpDeviceViewModel> _selectionChanged;
        private bool _isEnabled = true;
        private bool _isSelectionEnabled = true;
        private bool _isAddressValid = true;

        /// <summary>
        /// The device holds this row through its PropertyChanged subscription until Dispose removes
        /// it.
        /// </summary>
        public IpDeviceViewModel(IIPDevice ipDevice, Action<IpDeviceViewModel> selectionChanged)
        {
            IpDevice = ipDevice;
            _selectionChanged = selectionChanged;
            // The address wrapper is built once here; the device's change events handled below do
            // not rebuild it.
            IPAddress = new IPAddressViewModel(ipDevice.IPAddress);
            IpDevice.PropertyChanged += IpDevicePropertyChanged;
        }

        public IIPDevice IpDevice { get; }

        public IPAddressViewModel IPAddress { get; }

        public string IPAddressUsedToFindDevice => IpDevice.IPAddressUsedToFindDevice?.ToString() ?? string.Empty;

        public ObservableCollection<MessageWithLevel> DeviceAddressValidationMessages { get; } = new ObservableCollection<MessageWithLevel>();

        /// <summary>
        /// Constant value; no device data feeds it.
        /// </summary>
        public BusState BusState => BusState.Unknown;

        /// <summary>
        /// A device that is not an IUnicastDevice yields false here and an empty text in
        /// UnicastIsActiveRendered, so its cell stays blank rather than showing "Off".
        /// </summary>
        public bool UnicastIsActive => (IpDevice as IUnicastDevice)?.UnicastState == UnicastState.UnicastIsActive;

        public string UnicastIsActiveRendered => IpDevice is IUnicastDevice ? (UnicastIsActive ? "On" : "Off") : string.Empty;

        /// <summary>
        /// The name of the device's unicast group.
        /// </summary>
        public string Tag => (IpDevice as IUnicastDevice)?.UnicastGroup?.Name ?? string.Empty;

        public FirmwareStatus FirmwareStatus => IpDevice.FirmwareStatus;

        /// <summary>
        /// Shows the enum value's DescriptionAttribute text when there is one, otherwise the member
        /// name.
        /// </summary>
        public string FirmwareStatusRendered => FirmwareStatus.ExtractAttributeFromEnumValue<DescriptionAttribute>()?.Description ?? FirmwareStatus.ToString();

        /// <summary>
        /// Holds no state of its own: the value lives on the device, and the change notification
        /// comes back through IpDevicePropertyChanged, which also calls the selection callback.
        /// </summary>
        public bool IsSelected
        {
            get { return IpDevice.IsSelected; }
            set
            {
                // An unchanged value is ignored, so nothing is written to the device.
                if (IpDevice.IsSelected == value)
                {
                    return;
                }
                IpDevice.IsSelected = value;
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }

        public bool IsSelectionEnabled
        {
            get { return _isSelectionEnabled; }
            set { _isSelectionEnabled = value; OnPropertyChanged(nameof(IsSelectionEnabled)); }
        }

        public bool IsAddressValid
        {
            get { return _isAddressValid; }
            set { _isAddressValid = value; OnPropertyChanged(nameof(IsAddressValid)); }
        }

        public bool BlinkLedOnDevice()
        {
            return IpDevice.BlinkLedOnDevice();
        }

        public bool ResetDevice()
        {
            return IpDevice.ResetDevice();
        }

        /// <summary>
        /// Translates the device's property names into notifications for the row's derived
        /// properties; any other name is ignored.
        /// </summary>
        private void IpDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IIPDevice.IsSelected):
                    OnPropertyChanged(nameof(IsSelected));
                    _selectionChanged?.Invoke(this);
                    break;
                case nameof(IIPDevice.FirmwareStatus):
                    OnPropertyChanged(nameof(FirmwareStatus));
                    OnPropertyChanged(nameof(FirmwareStatusRendered));
                    break;
                // Names are matched as strings, so IUnicastDevice members match here even though
                // the subscription is on an IIPDevice.
                case nameof(IUnicastDevice.UnicastGroup):
                case nameof(IUnicastDevice.GroupName):
                    OnPropertyChanged(nameof(Tag));
                    OnPropertyChanged(nameof(UnicastIsActive));
                    OnPropertyChanged(nameof(UnicastIsActiveRendered));
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes before the base cleanup, so the device stops calling into a disposed row.
        /// </summary>
        public override void Dispose()
        {
            IpDevice.PropertyChanged -= IpDevicePropertyChanged;
            base.Dispose();
        }
    }
}
