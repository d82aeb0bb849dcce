/*
 * Runs a firmware update as a state machine and publishes its progress for the UI.
 * StartFirmwareUpdate begins at BootStartState and keeps replacing the current state with whatever
 * its PerformAction returns until a state reports IsFinalState, all on the calling thread. The
 * states receive this object as their IFirmwareUpdateProgressLogger and set Progress and
 * CurrentAction on it. Each Progress change recomputes ElapsedTime and EstimatedRemainingTime.
 */
using System;

using lanleLor.Base.ViewModels;
using lanleLor.Wzs.Localization;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Model;

namespace lanleLor.Wzs.FirmwareUpdate
{
    public class FirmwareUpdater : NotifyPropertyChanged, IFirmwareUpdater, IFirmwareUpdateProgressLogger
    {
        private double _progress;
        /// <summary>
        /// The remaining-time formula treats this as a percentage from 0 to 100.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged(() => Progress);
                ElapsedTime = DateTime.Now - StartTime;
                if (Progress > 0)
                {
                
                    // Remaining time is elapsed * 100 / progress minus elapsed: after 20 s at 25
                    // %, this is 80 - 20 = 60 s. At 0 % the previous estimate is kept, which also
                    // avoids dividing by zero.
                    double EstimatedRemainingTimeTicks = 100 * ElapsedTime.Ticks / Progress - ElapsedTime.Ticks;
                    EstimatedRemainingTime = TimeSpan.FromTicks((long)EstimatedRemainingTimeTicks);
                }
            }
        }

        private string _progressRendered;
        public string ProgressRendered
        {
            get { return _progressRendered; }
            set
            {
                _progressRendered = value;
                OnPropertyChanged(() => ProgressRendered);
            }
        }

        internal DateTime StartTime { get; private set; }

        private TimeSpan _elapsedTime;
        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                _elapsedTime = value;
                OnPropertyChanged(() => ElapsedTime);
                
            }
        }

        private TimeSpan _estimatedRemainingTime;
        public TimeSpan EstimatedRemainingTime
        {
            get { return _estimatedRemainingTime; }
            set
            {
                _estimatedRemainingTime = value;
                OnPropertyChanged(() => EstimatedRemainingTime);
            }
        }


        private string _currentAction;
        public string CurrentAction
        {
            get { return _currentAction; }
            set
            {
                _currentAction = value;
                OnPropertyChanged(() => CurrentAction);
            }
        }

        private IFirrmwareUpdaterState _firrmwareUpdaterState;
        private readonly IBootLoaderCommunication _bootLoaderCommunication;
        private readonly IFirmwareTelegramGenerator _firmwareTelegramGenerator;

        public IFirrmwareUpdaterState FirrmwareUpdaterState
        {
            get { return _firrmwareUpdaterState; }
            set
            {
                _firrmwareUpdaterState = value;
                OnPropertyChanged(() => FirrmwareUpdaterState);
            }
        }

        public FirmwareUpdater(IBootLoaderCommunicationProvider bootLoaderCommunicationProvider, IFirmwareTelegramGenerator firmwareTelegramGenerator)
        {
            // The communication object is fixed once here, using whichever implementation the
            // provider returns, and reused for every update run.
            _bootLoaderCommunication = bootLoaderCommunicationProvider.GetBootLoaderCommunication();
            _firmwareTelegramGenerator = firmwareTelegramGenerator;
        }

        public void StartFirmwareUpdate(Firmware.Firmware firmware, IFirmwareUpdateLogger firmwareUpdateLogger)
        {
            // Every run starts from a new BootStartState, so the previous run's final state is
            // discarded.
            FirrmwareUpdaterState = new BootStartState(_bootLoaderCommunication, _firmwareTelegramGenerator, this);
            Progress = 0;
    
            ProgressRendered = string.Empty;
            StartTime = DateTime.Now;
            // The loop body runs at least once and stops only on a final state. A state that
            // returns itself, as BootBaseState does for a repeat request, is simply run again with
            // no limit. Exceptions from a state end the update and propagate to the caller.
            do
            {
                FirrmwareUpdaterState = FirrmwareUpdaterState.PerformAction(firmware, firmwareUpdateLogger);
            }
            while (!FirrmwareUpdaterState.IsFinalState);
        }
    }
}
