/*
 * Shows the sensor's live date and time, time zone, GPS position and the status lights derived
 * from error flags in the model. Every model property change re-runs all four refresh steps. Each
 * step copies its block only when the model holds it, so missing blocks keep earlier values or the
 * "-" placeholders. An error flag equal to AnalogError.FALSE becomes Status.Success, and any other
 * value becomes Status.Failure. Entering the page activates the general property filter and shows
 * the general help page.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using lanleLor.Base;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Wzs.Localization;
using lanleLor.Wzs.Model;
using IHelpDisplayer = lanleLor.Base.Interfaces.IHelpDisplayer;
using lanleLor.Base.Help;

namespace lanleLor.Wzs.ViewModels
{
    public class WzsGeneralViewModel : WzsViewModelBase
    {
        /// <summary>
        /// Prefix of the time zone text built in RefreshReadDateTimeConf.
        /// </summary>
        private const string UtcPreffix = "UTC";

        private readonly IWzsPropertiesFilter _wzsPropertiesFilter;
        private readonly IConversionService _conversionService;
        private readonly IHelpDisplayer _helpDisplayer;

        private Status _timeSignalAvailable;
        private Status _timeSynchronizationStatus;
        private Status _timeInformationIsValidStatus;
        private Status _daylightSavingTimeChanges;
        private Status _dcfGpsSignalAvailable;
        private Status _sensorCommunicationStatus;
        private string _sensorType;
        private string _date;
        private string _time;
        private string _timeZone;
        private string _longitude;
        private string _latitude;
        private string _heightAboveSeaLevel;
        private string _gpsDataQuality;
        private string _detectedSensorType;
        private bool _timeInformationEnabled;
        private bool _dcfGpsInformationEnabled;
        /// <summary>
        /// Enable state for the time values; set only through the TimeInformationIsValid setter.
        /// </summary>
        public bool TimeInformationEnabled {
            get
            {
                return _timeInformationEnabled;
            }

            set
            {
                _timeInformationEnabled = value;
                OnPropertyChanged(() => TimeInformationEnabled);
            }
        }
        /// <summary>
        /// Enable state for the GPS values; set in RefreshGeoPosition when the numeric quality
        /// value is non-zero.
        /// </summary>
        public bool DcfGpsInformationEnabled {
            get
            {
                return _dcfGpsInformationEnabled;
            }

            set
            {
                _dcfGpsInformationEnabled = value;
                OnPropertyChanged(() => DcfGpsInformationEnabled);
            }
        }

        /// <summary>
        /// Starts Hidden, which in WPF keeps the row's layout space while it is invisible; only RTK
        /// base quality makes it visible.
        /// </summary>
        private Visibility _heightInformationVisible = Visibility.Hidden;
        public Visibility HeightInformationVisiblity
        {
            get
            {
                return _heightInformationVisible;
            }

            set
            {
                _heightInformationVisible = value;
                OnPropertyChanged(() => HeightInformationVisiblity);
            }
        }
        public string SensorType 
        { 
            get
            {
                return _sensorType;
            }
            set
            {
                _sensorType = value;
                OnPropertyChanged(() => SensorType);
            }
        }

        public Status DcfGpsSignalAvailable 
        {
            get
            {
                return _dcfGpsSignalAvailable;
            }

            set
            {
                _dcfGpsSignalAvailable = value;
                OnPropertyChanged(() => DcfGpsSignalAvailable);
            }
        }

        public Status TimeSignalAvailable 
        { 
            get
            {
               return _timeSignalAvailable;
            }

            set
            {
                _timeSignalAvailable = value;
                OnPropertyChanged(() => TimeSignalAvailable);
            }
        }

        public Status TimeSynchronizationStatus
        { 
            get
            {
                return _timeSynchronizationStatus;
            }

            set
            {
                _timeSynchronizationStatus = value;
                OnPropertyChanged(() => TimeSynchronizationStatus);
            }
        }
        public Status TimeInformationIsValid
        {
            get
            {
                return _timeInformationIsValidStatus;
            }

            set
            {
                _timeInformationIsValidStatus = value;
                // Setting validity also drives TimeInformationEnabled, so the time fields are
                // enabled only when the validity flag maps to Success.
                TimeInformationEnabled = (value == Status.Success);
                OnPropertyChanged(() => TimeInformationIsValid);
            }
        }

        public Status SensorCommunicatinoStatus
        {
            get
            {
                return _sensorCommunicationStatus;
            }

            set
            {
                _sensorCommunicationStatus = value;
                OnPropertyChanged(() => SensorCommunicatinoStatus);
            }
        }

        public string Date
        { 
            get
            {
                return _date;
            }

            set
            {
                _date = value;
                OnPropertyChanged(() => Date);
            }
        }
        public string Time
        { 
            get
            {
                return _time;
            }

            set
            {
                _time = value;
                OnPropertyChanged(() => Time);
            }
        }
        public string TimeZone
        { 
            get
            {
                return _timeZone;
            }

            set
            {
                _timeZone = value;
                OnPropertyChanged(() => TimeZone);
            }
        }
        public Status DaylightSavingTimeChanges
        {
            get
            {
                return _daylightSavingTimeChanges;
            }

            set
            {
                _daylightSavingTimeChanges = value;
                OnPropertyChanged(() => DaylightSavingTimeChanges);
            }
        }
        public string GpsDataQuality
        { 
            get
            {
                return _gpsDataQuality;
            }

            set
            {
                _gpsDataQuality = value;
                OnPropertyChanged(() => GpsDataQuality);
            }
        }
        public string DetectedSensorType
        { 
            get
            {
                return _detectedSensorType;
            }

            set
            {
                _detectedSensorType = value;
                OnPropertyChanged(() => DetectedSensorType);
            }
        }
        public string Longitude
        { 
            get
            {
                return _longitude;
            }

            set
            {
                _longitude = value;
                OnPropertyChanged(() => Longitude);
            }
        }
        public string Latitude
        { 
            get
            {
                return _latitude;
            }

            set
            {
                _latitude = value;
                OnPropertyChanged(() => Latitude);
            }
        }
        public string HeightAboveSeaLevel
        { 
            get
            {
                return _heightAboveSeaLevel;
            }

            set
            {
                _heightAboveSeaLevel = value;
                OnPropertyChanged(() => HeightAboveSeaLevel);
            }
        }

        public WzsGeneralViewModel(IWzsModel model, IWzsPropertiesFilter wzsPropertiesFilter, IConversionService conversionService, IHelpDisplayer helpDisplayer)
            : base(model)
        {
            _wzsPropertiesFilter = wzsPropertiesFilter;
            _conversionService = conversionService;
            _helpDisplayer = helpDisplayer;
            model.PropertyChanged += ModelPropertyChanged;
            // Placeholders are set first. Only the configuration block is read now, while date,
            // time, position and link status wait for the first model change.
            SensorType = "-";
            Date = "-";
            Time = "-";
            TimeZone = "-";
            Longitude = "-";
            Latitude = "-";
            HeightAboveSeaLevel = "-";
            RefreshReadDateTimeConf();
        }

        /// <summary>
        /// The property name is not checked, so any single change re-renders every block from the
        /// model's current values.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshRdDateTime();
            RefreshReadDateTimeConf();
            RefreshGeoPosition();
            RefreshRdDevData();
        }
        
        /// <summary>
        /// Skipped while RdDateTime is null. Three flags map to three lights (no time signal, sync
        /// error and invalid time), and each is Success only when the flag equals
        /// AnalogError.FALSE.
        /// </summary>
        private void RefreshRdDateTime()
        {
            if (Model.RdDateTime != null)
            {
                Date = Model.RdDateTime.Date.ToString();
                Time = Model.RdDateTime.Time.ToString();
                TimeSignalAvailable = Model.RdDateTime.NoTimeSignal == AnalogError.FALSE ? Status.Success : Status.Failure;
                TimeSynchronizationStatus = Model.RdDateTime.SyncError == AnalogError.FALSE ? Status.Success : Status.Failure;
                TimeInformationIsValid = Model.RdDateTime.TimeInvalid == AnalogError.FALSE ? Status.Success : Status.Failure;
            }
        }

        /// <summary>
        /// The link light shows Failure when the external sensor communication flag is anything
        /// other than AnalogError.FALSE.
        /// </summary>
        private void RefreshRdDevData()
        {
            if (Model.RdDevData != null)
            {
                SensorCommunicatinoStatus = Model.RdDevData.ExtSensorCommunicationFail == AnalogError.FALSE ? Status.Success : Status.Failure;
            }
        }

        /// <summary>
        /// Reads the sensor type, the daylight saving setting and the UTC offset from the
        /// configuration block; skipped while it is null.
        /// </summary>
        private void RefreshReadDateTimeConf()
        {
            if (Model.ReadDateTimeConf != null)
            {
                // The enum value's name is the key into the localized message table.
                SensorType = LocalizableStrings.Messages[Model.ReadDateTimeConf.SensorType.ToString()].ToString();
                // A MEZ_MESZ time format shows Success; any other format shows the neutral Normal
                // state rather than Failure.
                DaylightSavingTimeChanges = Model.ReadDateTimeConf.TimeFormat == TimeFormat.MEZ_MESZ ? Status.Success : Status.Normal;
                // The sign comes from the hours alone, and both parts are printed as absolute
                // two-digit values: hours -5 and minutes 30 give "UTC-05:30", and hours 2 and
                // minutes 0 give "UTC+02:00".
                var offsetSign = Model.ReadDateTimeConf.UTCOffsetHours >= 0 ? "+" : "-";
                TimeZone = string.Format("{0}{1}{2:D2}:{3:D2}", UtcPreffix, offsetSign, Math.Abs(Model.ReadDateTimeConf.UTCOffsetHours), Math.Abs(Model.ReadDateTimeConf.UTCOffsetMinutes));
            }
        }

        /// <summary>
        /// Skipped while RdGeoPosition is null; the quality value drives the signal light, the
        /// enable state and the height row.
        /// </summary>
        private void RefreshGeoPosition()
        {
            if (Model.RdGeoPosition != null)
            {
                // Only GPSDataUnavalable counts as no signal; every other quality shows Success.
                DcfGpsSignalAvailable = Model.RdGeoPosition.GPSDataQuality == AnalogGPSDataQuality.GPSDataUnavalable ? Status.Failure : Status.Success;
                DcfGpsInformationEnabled = (uint)Model.RdGeoPosition.GPSDataQuality != 0;
                // Shown as the enum member's name, without localization.
                GpsDataQuality = Model.RdGeoPosition.GPSDataQuality.ToString();
                // The height row is visible only for GPSRTKBase quality and hidden for all others.
                HeightInformationVisiblity = Model.RdGeoPosition.GPSDataQuality == AnalogGPSDataQuality.GPSRTKBase ? Visibility.Visible : Visibility.Hidden;
                DetectedSensorType = LocalizableStrings.Messages[Model.RdGeoPosition.DetectedSensorType.ToString()].ToString();
                // Formatting of the coordinates is left to the conversion service.
                Longitude = _conversionService.RenderLongitude(Model.RdGeoPosition.Longitude);
                Latitude = _conversionService.RenderLatitude(Model.RdGeoPosition.Latitude);
                HeightAboveSeaLevel = RenderHeight(Model.RdGeoPosition.HeightAboveSeaLevel);
            }
        }

        /// <summary>
        /// The raw value is printed unscaled with a metre suffix, so 312 becomes "312 m".
        /// </summary>
        private string RenderHeight(ushort rawValue)
        {
            return string.Format("{0} m", rawValue);
        }

        public override void Dispose()
        {
            // Stops model changes from reaching a disposed instance.
            Model.PropertyChanged -= ModelPropertyChanged;
        }

        public override void OnEnter()
        {
            // The filter is activated before the help page is displayed on each entry.
            _wzsPropertiesFilter.ActivateGeneralProperties();
            _helpDisplayer.DisplayHelp(HelpUtils.GetHelpSource("lanleLor.Wzs.Help.WzsHelpGeneral_{0}.html"));
        }
    }
}
