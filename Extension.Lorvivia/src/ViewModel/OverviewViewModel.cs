/*
 * Shows the device's identity and capabilities on the Overview tab. Replies arrive through
 * HandleResponse, which routes database functions to HandleDbService and device-service functions
 * to HandleDeviceService. Each branch turns raw bytes into a display string and raises
 * PropertyChanged through the property setter. The displayed properties start at the "-"
 * placeholder, and the RemoteName placeholder also tells OnEnter whether the name still has to be
 * read. An exception while decoding a reply is logged and swallowed, so the previous value stays
 * shown.
 */
using lanleLor.Base.Interfaces;
using Extension.Lorvivia.Interfaces;
using Extension.Lorvivia.Localization;
using Extension.Lorvivia.Model;
using Extension.Lorvivia.Model.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Extension.Lorvivia.ViewModel
{
    public class OverviewViewModel : LorviviaExtensionTabViewModel, IResponseDispatcher
    {
        private string _manufacturer;
        private string _remoteName;
        private string _temperatureRange;
        private string _supportedOperatingModes;
        private string _fanModes;
        private string _verticalMode;
        private string _horizontalMode;
        private string _silentMode;
        /// <summary>
        /// Raw limit text kept until both limits are known; both fields start null and are never
        /// reset.
        /// </summary>
        private string _tempMin;
        private string _tempMax;

        /// <summary>
        /// Priority 0 puts this tab ahead of any tab with a higher Priority. The temperature limits
        /// are not set here and stay null, and AccessMode starts at the placeholder through its
        /// field initializer.
        /// </summary>
        public OverviewViewModel(IHelpDisplayer helpDisplayer) : base(helpDisplayer)
        {
            Caption = LocalizableStrings.Messages["Overview"].ToString();
            Priority = 0;
            ManufacturerName = DataNotAvailableString;
            RemoteName = DataNotAvailableString;
            TemperatureRange = DataNotAvailableString;
            FanModes = DataNotAvailableString;
            SupportedOperatingModes = DataNotAvailableString;
            SilentMode = DataNotAvailableString;
            VerticalMode = DataNotAvailableString;
            HorizontalMode = DataNotAvailableString;
        }

        public string ManufacturerName
        {
            get => _manufacturer;
            private set
            {
                _manufacturer = value;
                OnPropertyChanged(nameof(ManufacturerName));
            }
        }
        public string RemoteName
        {
            get => _remoteName;
            private set
            {
                _remoteName = value;
                OnPropertyChanged(nameof(RemoteName));
            }
        }
        public string TemperatureRange
        {
            get => _temperatureRange;
            private set
            {
                _temperatureRange = value;
                OnPropertyChanged(nameof(TemperatureRange));
            }
        }

        public string SupportedOperatingModes
        {
            get => _supportedOperatingModes;
            private set
            {
                _supportedOperatingModes = value;
                OnPropertyChanged(nameof(SupportedOperatingModes));
            }
        }

        public string FanModes
        {
            get => _fanModes;
            private set
            {
                _fanModes = value;
                OnPropertyChanged(nameof(FanModes));
            }
        }

        public string SilentMode
        {
            get => _silentMode;
            private set
            {
                _silentMode = value;
                OnPropertyChanged(nameof(SilentMode));
            }
        }
        public string HorizontalMode
        {
            get => _horizontalMode;
            private set
            {
                _horizontalMode = value;
                OnPropertyChanged(nameof(HorizontalMode));
            }
        }
        public string VerticalMode
        {
            get => _verticalMode;
            private set
            {
                _verticalMode = value;
                OnPropertyChanged(nameof(VerticalMode));
            }
        }

        private string _accessMode = DataNotAvailableString;
        public string AccessMode
        {
            get => _accessMode;
            private set
            {
                _accessMode = value;
                OnPropertyChanged(nameof(AccessMode));
            }
        }

        /// <summary>
        /// Stays true until a Remote reply sets RemoteName to something other than the placeholder.
        /// </summary>
        private bool RemoteNameNeedsToBeRead => RemoteName == DataNotAvailableString;
        /// <summary>
        /// Passes the read flag and a callback that sends the bytes through the same Remote branch
        /// as the cached replies, then shows this tab's help page.
        /// </summary>
        public override void OnEnter()
        {
            LorviviaCommunicationController.EnableGeneralPageProperties(RemoteNameNeedsToBeRead, ((byte[] bytes) => HandleDbService(DbService.Remote, bytes)));
            HelpDisplayer.DisplayHelp(HelpDisplayer.HelpUtils.GetHelpSource("Extension.Lorvivia.Help.Lorvivia_Overview_{0}.html"));
        }

        private void HandleDbService(DbService dbService, IEnumerable<byte> rawData)
        {
            // Copied to an array once so each branch can index bytes directly; a branch that needs
            // more bytes than it received throws, and HandleResponse catches that.
            var data = rawData.ToArray();
            switch (dbService)
            {
                case DbService.Manufacturer:
                    // Every received byte is decoded; Encoding.ASCII turns bytes above 127 into
                    // '?'.
                    ManufacturerName = Encoding.ASCII.GetString(data);
                    break;
                case DbService.Remote:
                    RemoteName = Encoding.ASCII.GetString(data);
                    break;

                // Whichever limit arrives second completes the range. For example, TempMin 16 and
                // then TempMax 30 give 16...30°C; until then TemperatureRange keeps its
                // placeholder.
                case DbService.TempMin:
                    _tempMin = data[0].ToString();
                    if(_tempMax != null)
                    {
                        TemperatureRange = _tempMin + "..." + _tempMax + "°C";   
                    }
                    break;
                case DbService.TempMax:
                    _tempMax = data[0].ToString();
                    if (_tempMin != null)
                    {
                        TemperatureRange = _tempMin + "..." + _tempMax + "°C";
                    }
                    break;
                case DbService.NumberOfOperatingModes:
                    SupportedOperatingModes = new SupportedModesMapper(data[0]).ToString();
                    break;
                case DbService.FanMapping:
                    // Low byte first: bytes 0x12, 0x03 give 0x0312, whatever the machine's byte
                    // order.
                    var fanMappingRaw = ((ushort)(data[0] + (data[1] << 8)));
                    var mapping = new FanMapping(fanMappingRaw);
                    FanModes = mapping.ToString();
                    break;

                case DbService.Swing:
                    // Each axis is reported as supported only when its flag bit is set in the
                    // first byte.
                    var swingMode = (SwingMode)(data[0]);
                    HorizontalMode = (swingMode & SwingMode.Horizontal) == SwingMode.Horizontal ? LocalizableStrings.Messages["Supported"].ToString() : LocalizableStrings.Messages["NotSupported"].ToString();
                    VerticalMode = (swingMode & SwingMode.Vertical) == SwingMode.Vertical ? LocalizableStrings.Messages["Supported"].ToString() : LocalizableStrings.Messages["NotSupported"].ToString();
                    break;

                case DbService.Silent:
                    // Any non-zero first byte counts as supported.
                    var silent = data[0] != 0;
                    SilentMode = silent ? LocalizableStrings.Messages["Supported"].ToString() : LocalizableStrings.Messages["NotSupported"].ToString();
                    break;
            }
        }

        /// <summary>
        /// Only the access-mode reply is shown; every other device service is ignored here.
        /// </summary>
        private void HandleDeviceService(DeviceService deviceService, IEnumerable<byte> rawData)
        {
            if (deviceService == DeviceService.GetLanleLorAccessMode)
            {
                var accessMode = (Model.AccessMode)rawData.ElementAt(0);
                // The enum member name also serves as the localization key.
                AccessMode = LocalizableStrings.Messages[accessMode.ToString()].ToString();
            }
        }

        /// <summary>
        /// Called by LorviviaExtensionViewModel.Initialize for each cached reply. The function byte
        /// is cast to the enum of the given service, and any service other than these two is
        /// ignored.
        /// </summary>
        public void HandleResponse(Model.Service service, byte function, IEnumerable<byte> rawData)
        {
            try
            {
                if (service == Model.Service.DbService)
                {
                    HandleDbService((DbService)function, rawData);
                }
                else if (service == Model.Service.DeviceService)
                {
                    HandleDeviceService((DeviceService)function, rawData);
                }
            }
            catch (Exception ex)
            {
                // Bytes are logged as hex pairs; a null rawData logs an empty list instead of
                // throwing inside the catch block.
                string formattedData = $"Error when handling Service: {service}, Function: {function}, Raw data: {string.Join(",", rawData?.Select(b => $"0x{b:X2}") ?? Enumerable.Empty<string>())}";
                lanleLor.Base.Logger.Logger.GetLogger().LogError(ex, formattedData);
            }
        }
    }
}
