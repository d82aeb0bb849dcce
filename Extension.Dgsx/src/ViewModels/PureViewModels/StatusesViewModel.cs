/*
 * Holds four status indicators for one output channel and raises a property change each time one
 * is set. ProcessStatus turns a DALI status report into the basis brightness and force lock
 * indicators. It uses the item's configuration to decide whether each of these can show Warning at
 * all. Lamp and ballast faults are not set in this file; their setters are internal.
 */
using Extension.DALI.Model.Configuration;
using Extension.Dgsx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class StatusesViewModel : ViewModelBase
    {
        private readonly IDgsxDevice _daliDevice;
        private Status _lampFault;
        private Status _ballastFault;
        private Status _basisBrightnessStatus;
        private Status _forceLockStatus;

        public byte Channel { get; private set; }

        public Status LampFault
        {
            get { return _lampFault; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            internal set
            {
                _lampFault = value;
                OnPropertyChanged(nameof(LampFault));
            }
        }

        public Status BallastFault
        {
            get { return _ballastFault; }
            internal set
            {
                _ballastFault = value;
                OnPropertyChanged(nameof(BallastFault));
            }
        }

        public Status BasisBrightness
        {
            get { return _basisBrightnessStatus; }
            // Private, so this indicator changes only through ProcessStatus.
            private set
            {
                _basisBrightnessStatus = value;
                OnPropertyChanged(nameof(BasisBrightness));
            }
        }

        public Status ForceLockStatus
        {
            get { return _forceLockStatus; }
            private set
            {
                _forceLockStatus = value;
                OnPropertyChanged(nameof(ForceLockStatus));
            }
        }

        public StatusesViewModel(byte channel, IDgsxDevice daliDevice)
        {
            Channel = channel;
            _daliDevice = daliDevice;
        }

        /// <summary>
        /// itemConfiguration is dereferenced without a check, so callers must pass the
        /// configuration of the item that the status describes.
        /// </summary>
        internal void ProcessStatus(Extension.DALI.Model.Status status, ConfigurationBase itemConfiguration)
        {
            // A report for any other channel is dropped and leaves all indicators as they were.
            if (status.Channel != Channel)
            {
                return;
            }
            // When the feature is disabled, the indicator is Off no matter what the status says.
            // When it is enabled, BaseBrightnessActive true gives Warning and false gives Off.
            if (itemConfiguration.BasisBrightnessEnabled)
            {
                BasisBrightness = status.BaseBrightnessActive ? Status.Warning : Status.Off;
            }
            else
            {
                BasisBrightness = Status.Off;
            }
            // Force lock follows the same rule: Warning appears only when the feature is enabled
            // and ForcedOperationStatus is true.
            if (itemConfiguration.ForceLockEnabled)
            {
                ForceLockStatus = status.ForcedOperationStatus ? Status.Warning : Status.Off;
            }
            else
            {
                ForceLockStatus = Status.Off;
            }
        }
    }
}
