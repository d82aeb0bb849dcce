/*
 * Decodes the gateway's 12-byte device-information record into bindable properties. SetData picks
 * fixed byte positions, and each private setter raises its own change notification, so the view
 * refreshes field by field. The record comes from the buffer that EgaDevice fills from its two
 * initial reads.
 */
using lanleLor.Base.ViewModels;
using System;

namespace lanleLor.EnOcean.ViewModels
{
    public class DeviceInfoViewModel : NotifyPropertyChanged
    {
        private int _numberOfRxChannels;
        private int _numberOfTxChannels;
        private int _numberOfOfDeviceNodes;
        private bool _configurationIsValid;
        private int _numberOfCommunicationObjects;
        private String _lastConfigurationDownload;

        /// <summary>
        /// A null array leaves every property unchanged. A non-null array shorter than 12 bytes
        /// throws at the first missing index, and byte 0 is never used.
        /// </summary>
        public void SetData(byte[] data)
        {
            if (data == null)
                return;

            NumberOfRxChannels = data[1];
            NumberOfTxChannels = data[2];
            NumberOfDeviceNodes = data[3];
            // Only exactly 1 counts as valid; 2 or 255 give false.
            ConfigurationIsValid = data[4] == 1;
            // Bytes 5 to 10 are printed in the order 8, 9, 10, 7, 6, 5, each zero-padded to two
            // digits. With byte 8=1, 9=2, 10=3, 7=4, 6=5 and 5=6 the text is "01-02-03 04:05:06".
            LastConfigurationDownload = String.Format("{0,2:D2}-{1,2:D2}-{2,2:D2} {3,2:D2}:{4,2:D2}:{5,2:D2}", data[8], data[9], data[10], data[7], data[6], data[5]);
            NumberOfCommunicationObjects = data[11];
        }

        public int NumberOfRxChannels
        {
            get
            {
                return _numberOfRxChannels;
            }
            private set
            {
                _numberOfRxChannels = value;
                OnPropertyChanged("NumberOfRxChannels");
            }
        }

        public int NumberOfTxChannels
        {
            get
            {
                return _numberOfTxChannels;
            }
            private set
            {
                _numberOfTxChannels = value;
                OnPropertyChanged("NumberOfTxChannels");
            }
        }

        public int NumberOfDeviceNodes
        {
            get
            {
                return _numberOfOfDeviceNodes;
            }
            private set
            {
                _numberOfOfDeviceNodes = value;
                OnPropertyChanged("NumberOfDeviceNodes");
            }
        }

        public bool ConfigurationIsValid
        {
            get
            {
                return _configurationIsValid;
            }
            private set
            {
                _configurationIsValid = value;
                OnPropertyChanged("ConfigurationIsValid");
            }
        }

        public int NumberOfCommunicationObjects
        {
            get
            {
                return _numberOfCommunicationObjects;
            }
            private set
            {
                _numberOfCommunicationObjects = value;
                OnPropertyChanged("NumberOfCommunicationObjects");
            }
        }

        public String LastConfigurationDownload
        {
            get
            {
                return _lastConfigurationDownload;
            }
            private set
            {
                _lastConfigurationDownload = value;
                OnPropertyChanged("LastConfigurationDownload");
            }
        }
    }
}
