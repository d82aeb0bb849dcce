/*
 * Holds one sensor slot's display state: signal strength, its level and percentage text, the ID
 * text and the activity flag. A non-zero strength update or an explicit activation switches the
 * slot active. Activation reveals the strength and queues a chip-ID read on the device, whose
 * reply later arrives through SetChipId. No code here sets the slot inactive again.
 */
using lanleLor;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Interfaces;
using lanleLor.EnOcean.Localization;
using System.Windows;

namespace lanleLor.EnOcean.Model
{
    public class Chip : NotifyPropertyChanged
    {
        private readonly IEgaDevice _device;
        private readonly lanleLor.EnOcean.Interfaces.ISignalStrengthRenderer _signalStrengthRenderer;

        private int _signalStrengthLevel;
        private string _signalStrengthRendered;
        private string _chipId;
        private string _eep;
        private bool _isActive;
        

        public string IndexInChannelRendered { get; private set; }
        public byte Channel { get; private set; }
        public byte ChipIndex { get; private set; }
        private Visibility _signalStrengthVisibility =  Visibility.Hidden;
        public Visibility SignalStrengthVisibility
        {
            get
            {
                return _signalStrengthVisibility;
            }
            set
            {
                _signalStrengthVisibility = value;
                OnPropertyChanged("SignalStrengthVisibility");
            }
        }
        private int _signalStrength = int.MinValue;
        public int SignalStrength
        {
            get
            {
                return _signalStrength;
            }
            // The stored value is negated before level and text are computed: a stored 70 becomes
            // -70, which gives level 4 and the text "46.4%".
            set
            {
                _signalStrength = value;
                UpdateSignalStrengthLevel(-1 * _signalStrength);
                SignalStrengthRendered = _signalStrengthRenderer.RenderSignalStrength(-1 * SignalStrength);
                OnPropertyChanged("SignalStrength");
                // Zero leaves the slot as it is; any other value activates it, at most once.
                if (_signalStrength != 0) ActivateChip();

            }
        }

        public int SignalStrengthLevel
        {
            get
            {
                return _signalStrengthLevel;
            }
            private set
            {
                _signalStrengthLevel = value;
                OnPropertyChanged("SignalStrengthLevel");
            }
        }

        public string SignalStrengthRendered
        {
            get
            {
                return _signalStrengthRendered;
            }
            private set
            {
                _signalStrengthRendered = value;
                OnPropertyChanged("SignalStrengthRendered");
            }
        }

        /// <summary>
        /// While the slot is inactive the getter returns the localized not-used text, so an ID set
        /// before activation stays hidden.
        /// </summary>
        public string ChipId
        {
            get
            {
                if (IsActive)
                    return _chipId;
                return LocalizableStrings._instance.GetMessage("NotUsed");
            }
            set
            {
                _chipId = value;
                OnPropertyChanged("ChipId");
            }
        }

        public string EEP
        {
            get
            {
                if (IsActive)
                    return _eep;
                return string.Empty;
            }
            set
            {
                _eep = value;
                OnPropertyChanged("EEP");
            }
        }


        /// <summary>
        /// Also raising ChipId and EEP makes bindings re-read both getters, whose results depend on
        /// this flag.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            private set
            {
                _isActive = value;
                OnPropertyChanged("IsActive");
                OnPropertyChanged("ChipId");
                OnPropertyChanged("EEP");
            }
        }

        public Chip(IEgaDevice device, ISignalStrengthRenderer signalStrengthRenderer, byte channel, byte localChipIndex)
        {
            this.Channel = channel;
            ChipIndex = localChipIndex;
            _device = device;
            _signalStrengthRenderer = signalStrengthRenderer;
            ChipId = string.Empty;
            EEP = "EEP ----";
            // One-based label: slot 0 becomes "1. ".
            IndexInChannelRendered = string.Format("{0}. ", localChipIndex + 1);
        }

        /// <summary>
        /// The guard makes repeated activations queue the ID read from here only once per slot.
        /// </summary>
        public void ActivateChip()
        {
            if (IsActive) return;
            IsActive = true;
            SignalStrengthVisibility = Visibility.Visible;
            _device.ScheduleReadChipIdOperations(Channel, ChipIndex);
        }

        /// <summary>
        /// Needs at least startIndex + 4 bytes and prints four of them as two-digit upper-case hex;
        /// the bytes 1, 2, 171, 255 give "ID 01 02 AB FF".
        /// </summary>
        internal void SetChipId(byte[] data, int startIndex = 0)
        {
            if (data == null) return;
            ChipId = string.Format("ID {0,2:X2} {1,2:X2} {2,2:X2} {3,2:X2}", data[startIndex], data[startIndex + 1], data[startIndex + 2], data[startIndex + 3]);
        }

        /// <summary>
        /// Takes the negated value. Values of -64 and above give level 5, down to -74 give 4, down
        /// to -84 give 3, down to -92 give 2, and anything lower gives 1; for example -90 gives 2.
        /// </summary>
        private void UpdateSignalStrengthLevel(int signalStrength)
        {
            if (signalStrength >= -64)
                SignalStrengthLevel = 5;
            else if (signalStrength <= -65 && signalStrength >= -74)
                SignalStrengthLevel = 4;
            else if (signalStrength <= -75 && signalStrength >= -84)
                SignalStrengthLevel = 3;
            else if (signalStrength <= -85 && signalStrength >= -92)
                SignalStrengthLevel = 2;
            else
                SignalStrengthLevel = 1;
        }
    }
}
