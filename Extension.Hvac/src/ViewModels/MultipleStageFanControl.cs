/*
 * Control for a stepped fan. A command sends a chosen FanSpeed as a set-fan-stage operation
 * through the communication controller. OnEnabledFanStages turns a flag array from the device into
 * the enabled state of the four stage buttons.
 */
using System.Windows.Input;
using lanleLor.Base;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using lanleLor.Base.Interfaces;

namespace Extension.Hvac.ViewModels
{
    public class MultipleStageFanControl : FanControlViewModel
    {
        public ICommand SetFanSpeed { get; }

        private bool _fanStage0Enabled;
        private bool _fanStage1Enabled;
        private bool _fanStage2Enabled;
        private bool _fanStage3Enabled;

        public bool FanStage0Enabled
        {
            get { return _fanStage0Enabled; }
            private set
            {
                _fanStage0Enabled = value;
                OnPropertyChanged(() => FanStage0Enabled);
            }
        }

        public bool FanStage1Enabled
        {
            get { return _fanStage1Enabled; }
            private set
            {
                _fanStage1Enabled = value;
                OnPropertyChanged(() => FanStage1Enabled);
            }
        }

        public bool FanStage2Enabled
        {
            get { return _fanStage2Enabled; }
            private set
            {
                _fanStage2Enabled = value;
                OnPropertyChanged(() => FanStage2Enabled);
            }
        }

        public bool FanStage3Enabled
        {
            get { return _fanStage3Enabled; }
            private set
            {
                _fanStage3Enabled = value;
                OnPropertyChanged(() => FanStage3Enabled);
            }
        }

        /// <summary>
        /// fanStages needs at least three entries. The highest index holding 1 wins: [x, x, 1]
        /// enables stages 0–2, [x, 1, 0] enables stages 0–1 and [1, 0, 0] enables stage 0 only.
        /// Stage 0 is always enabled, and if none of the three entries is 1, stages 1–3 keep their
        /// previous values.
        /// </summary>
        public override void OnEnabledFanStages(byte[] fanStages)
        {
            FanStage0Enabled = true;

            if (fanStages[2] == 1)
            {
                FanStage1Enabled = true;
                FanStage2Enabled = true;
                FanStage3Enabled = false;
                return;
            }

            if (fanStages[1] == 1)
            {
                FanStage1Enabled = true;
                FanStage2Enabled = false;
                FanStage3Enabled = false;
                return;
            }

            if (fanStages[0] == 1)
            {
                FanStage1Enabled = false;
                FanStage2Enabled = false;
                FanStage3Enabled = false;
            }
        }

        public MultipleStageFanControl(ICommunicationController communicationController)
        {
            SetFanSpeed = new DelegateBasedCommand<FanSpeed>(speed =>
            {
                // Channel and instance are fixed at 0, and the FanSpeed value is sent as the stage
                // byte, so Speed2 becomes stage 2. Each execution builds a new OperationCreator
                // and schedules the operation once at high priority.
                byte channel = 0;
                byte instanceId = 0;
                IOperationCreator cmdFactory = new OperationCreator();
                communicationController.ScheduleOperationForSingleExecution(cmdFactory.CreateSetFanStageOperation(channel, instanceId, (byte)speed), Priority.High);
            });
        }
    }
}
