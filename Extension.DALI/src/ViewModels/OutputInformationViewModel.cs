/*
 * Holds the bindable summary of one DALI output: device and monitored-device counts, lamp and
 * ballast fault counts, and conflict and DALI-fault flags. Each setter raises a change
 * notification. The caption and the DALI-fault visibility are fixed when the object is created.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.DALI.Localization;
using System.Windows;

namespace Extension.DALI.ViewModels
{
    public class OutputInformationViewModel : ViewModelBase
    {
        private int _numberOfDaliDevices;
        private int _numberOfMonitoredDaliDevices;
        private bool _conflict;
        private int _numberOfLampFaults;
        private int _numberOfBallastFaults;
        private bool _daliFault;


        public string Name { get; set; }

        public int NumberOfDaliDevices
        {
            get { return _numberOfDaliDevices; }
            set
            {
                _numberOfDaliDevices = value;
                OnPropertyChanged(nameof(NumberOfDaliDevices));
            }
        }

        public int NumberOfMonitoredDaliDevices
        {
            get { return _numberOfMonitoredDaliDevices; }
            set
            {
                _numberOfMonitoredDaliDevices = value;
                OnPropertyChanged(nameof(NumberOfMonitoredDaliDevices));
            }
        }

        public bool Conflict
        {
            get { return _conflict; }
            set
            {
                _conflict = value;
                OnPropertyChanged(nameof(Conflict));
            }
        }

        public int NumberOfLampFaults
        {
            get { return _numberOfLampFaults; }
            set
            {
                _numberOfLampFaults = value;
                OnPropertyChanged(nameof(NumberOfLampFaults));
            }
        }

        public int NumberOfBallastFaults
        {
            get { return _numberOfBallastFaults; }
            set
            {
                _numberOfBallastFaults = value;
                OnPropertyChanged(nameof(NumberOfBallastFaults));
            }
        }

        public bool DaliFault
        {
            get { return _daliFault; }
            set
            {
                _daliFault = value;
                OnPropertyChanged(nameof(DaliFault));
            }
        }

        public Visibility DaliFaultVisibility { get; }

        public OutputInformationViewModel(byte outputIndex, bool hasInformationAboutDaliFault)
        {
            // The output index becomes a letter after the localized "Output" text, e.g. 0 gives
            // "A" and 2 gives "C".
            Name = $"{LocalizableStrings.Messages["Output"]} {(char)('A' + outputIndex)}";
            // Devices that report no DALI fault information hide the indicator for the whole
            // lifetime of this object.
            DaliFaultVisibility = hasInformationAboutDaliFault ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
