/*
 * The mode switch of the IP devices tab (discovery or firmware update): it sets the filter's mode,
 * tells the tab, and shows which ribbon groups go with the mode. DisplayHelp shows the tab's help.
 */
using System;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Ip.Firmware;
using lanleLor.Ip.Interfaces;

namespace lanleLor.Ip.ViewModels
{
    public class IpViewModeViewModel : ViewModelBase
    {
        /// <summary>
        /// Embedded resource name that DisplayHelp resolves against this class's assembly.
        /// </summary>
        public const string HelpResourceName = "lanleLor.Ip.Help.IpDevicesHelp.html";

        private readonly IHelpDisplayer _helpDisplayer;
        private readonly IFirmwareProvider _firmwareProvider;
        private readonly IFilter _filter;
        private bool _isDiscoveryRibbonVisible;
        private bool _isFirmwareUpdateRibbonVisible;

        public IpViewModeViewModel(IHelpDisplayer helpDisplayer, ISupportedDevicesManager supportedDevicesManager, IFirmwareProvider firmwareProvider, IFilter filter, IDiscoveryService discoveryService)
        {
            _helpDisplayer = helpDisplayer;
            _firmwareProvider = firmwareProvider;
            // The view mode is not stored here but on the shared filter, so every holder of that
            // filter sees the same mode.
            _filter = filter;
        }

        public event EventHandler ViewModeChangedEvent;

        public bool IsFirmwareUpdateMode
        {
            get { return _filter.IpViewMode == IpViewMode.FirmwareUpdate; }
            // Order matters: the filter changes first, then the property notification, then the
            // ribbon flags, and last the event, so its handlers see the new mode and ribbons.
            // Setting the current value again still runs every step and raises the event.
            set
            {
                _filter.IpViewMode = value ? IpViewMode.FirmwareUpdate : IpViewMode.Discovery;
                OnPropertyChanged(nameof(IsFirmwareUpdateMode));
                UpdateFeaturesVisibility();
                ViewModeChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A null firmware list counts as no firmware.
        /// </summary>
        public bool AreFirmwaresAvailable => _firmwareProvider.AvailableFirmwares?.Any() ?? false;

        public bool IsDiscoveryRibbonVisible
        {
            get { return _isDiscoveryRibbonVisible; }
            private set { _isDiscoveryRibbonVisible = value; OnPropertyChanged(nameof(IsDiscoveryRibbonVisible)); }
        }

        public bool IsFirmwareUpdateRibbonVisible
        {
            get { return _isFirmwareUpdateRibbonVisible; }
            private set { _isFirmwareUpdateRibbonVisible = value; OnPropertyChanged(nameof(IsFirmwareUpdateRibbonVisible)); }
        }

        public void HideAllRibbons()
        {
            // Hides both ribbon groups; UpdateFeaturesVisibility shows exactly one of them again,
            // according to the mode.
            IsDiscoveryRibbonVisible = false;
            IsFirmwareUpdateRibbonVisible = false;
        }

        public void UpdateFeaturesVisibility()
        {
            IsDiscoveryRibbonVisible = !IsFirmwareUpdateMode;
            IsFirmwareUpdateRibbonVisible = IsFirmwareUpdateMode;
            // AreFirmwaresAvailable has no setter, so its change is announced here to make
            // bindings read the provider again.
            OnPropertyChanged(nameof(AreFirmwaresAvailable));
        }

        public void DisplayHelp()
        {
            try
            {
                _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource(HelpResourceName, typeof(IpViewModeViewModel).Assembly));
            }
            catch (Exception e)
            {
                // A failure to show help is logged with the resource name and not passed on.
                Logger.GetLogger().LogError(e, "Failed to display help file ({0})", HelpResourceName);
            }
        }
    }
}
