/*
 * Holds one boolean status and maps it to the Status value that views bind to, chosen by the
 * StatusType.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.Quasator.ViewModels
{
    public sealed class StatusViewModel : ViewModelBase
    {
        private Status _valueForBinding;
        private bool _status;

        public StatusType Type { get; set; }


        /// <summary>
        /// Each type is a single distinct bit.
        /// </summary>
        public enum StatusType
        {
            OnOff = 0b1,
            ErrorNoError = 0b10,
            MasterSlave = 0b100,
            SupplyVoltageOutputFrequency = 0b1000,
            SealSwitchClosedOpened = 0b1_0000,
            VoltageMonitor = 0b10_0000,
            InsideNotInside = 0b100_0000,
            YesNo = 0b1000_0000,
            RangeMonitorNorth50HzSouth60Hz = 0b1_0000_0000,
            DataAvailableDataNotAvailable = 0b10_0000_0000,
            PhaseSequenceStatus = 0b100_0000_0000
        }

        public StatusViewModel(StatusType statusType)
        {
            Type = statusType;
        }

        /// <summary>
        /// Setting Status raises no notification of its own; views follow ValueForBinding instead.
        /// </summary>
        public bool Status
        {
            get { return _status; }
            set
            {
                _status = value;

                // False always binds as 0. True binds as Status01 for OnOff and as Status02 for
                // every other type, so an ErrorNoError status of true shows Status02.
                if (value == false)
                    ValueForBinding = 0;
                else
                    ValueForBinding = Type == StatusType.OnOff ? lanleLor.Base.Status.Status01 : lanleLor.Base.Status.Status02;
            }
        }

        public Status ValueForBinding
        {
            get { return _valueForBinding; }
            set
            {
                // PropertyChanged fires on every set, even when the value is unchanged.
                _valueForBinding = value;
                OnPropertyChanged("ValueForBinding");
            }
        }
    }
}
