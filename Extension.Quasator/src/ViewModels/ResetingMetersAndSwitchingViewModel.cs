/*
 * Extends meter reset with three switchable outputs, A, B and C. The device reports switch state
 * through SwitchStatusReceived, which sets each status and, through it, the button text. The
 * toggle commands ask the device to move an output to the opposite of its last reported state. The
 * view changes only when the device reports back, not when a command is sent.
 */
using System;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.Localization;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels
{
    internal class ResetingMetersAndSwitchingViewModel : ResetingMetersViewModel
    {
        private lanleLor.Base.Status _switchAStatus;
        /// <summary>
        /// Setting the status also sets the button text to the action that would change it. On
        /// shows the SwitchOff text, and any other status shows the SwitchOn text.
        /// </summary>
        public lanleLor.Base.Status SwitchAStatus
        {
            get { return _switchAStatus; }
            private set
            {
                _switchAStatus = value;
                SwitchAText = value == lanleLor.Base.Status.On ? _switchOff : _switchOn;
                OnPropertyChanged("SwitchAStatus");
            }
        }


        /// <summary>
        /// Same pattern as SwitchAStatus, for output B.
        /// </summary>
        private lanleLor.Base.Status _switchBStatus;
        public lanleLor.Base.Status SwitchBStatus
        {
            get { return _switchBStatus; }
            private set
            {
                _switchBStatus = value;
                SwitchBText = value == lanleLor.Base.Status.On ? _switchOff : _switchOn;
                OnPropertyChanged("SwitchBStatus");
            }
        }

        /// <summary>
        /// Same pattern as SwitchAStatus, for output C.
        /// </summary>
        private lanleLor.Base.Status _switchCStatus;
        public lanleLor.Base.Status SwitchCStatus
        {
            get { return _switchCStatus; }
            private set
            {
                _switchCStatus = value;
                SwitchCText = value == lanleLor.Base.Status.On ? _switchOff : _switchOn;
                OnPropertyChanged("SwitchCStatus");
            }
        }

        /// <summary>
        /// The localized texts are read once per instance. The button texts show "-" until the
        /// first status for that output arrives.
        /// </summary>
        private readonly string _switchOff = LocalizableStrings.Messages["SwitchOff"].ToString();
        private readonly string _switchOn = LocalizableStrings.Messages["SwitchOn"].ToString();
        private string _switchAText = "-";
        public ICommand ToggleASwitch { get; }
        private string _switchBText = "-";
        public ICommand ToggleBSwitch { get; }
        public string SwitchAText
        {
            get { return _switchAText; }
            set
            {
                _switchAText = value;
                OnPropertyChanged("SwitchAText");
            }
        }
        public string SwitchBText
        {
            get { return _switchBText; }
            set
            {
                _switchBText = value;
                OnPropertyChanged("SwitchBText");
            }
        }
        private string _switchCText = "-";
        public ICommand ToggleCSwitch { get; }
        public string SwitchCText
        {
            get { return _switchCText; }
            set
            {
                _switchCText = value;
                OnPropertyChanged("SwitchCText");
            }
        }


        /// <summary>
        /// Each toggle command calls its private Switch method. The event handler keeps the three
        /// statuses in step with what the device reports.
        /// </summary>
        public ResetingMetersAndSwitchingViewModel(IEnergyDevice device) : base(device)
        {
            ToggleASwitch = new DelegateBasedCommand(SwitchA);
            ToggleBSwitch = new DelegateBasedCommand(SwitchB);
            ToggleCSwitch = new DelegateBasedCommand(SwitchC);

            device.SwitchStatusReceived += DeviceSwitchStatusReceived;
        }

        /// <summary>
        /// Index 0, 1 and 2 map to A, B and C, and other indexes are ignored. A true Status becomes
        /// On and false becomes Off, which in turn updates the button text.
        /// </summary>
        private void DeviceSwitchStatusReceived(object sender, SwitchStatus e)
        {
            switch (e.Index)
            {
                case 0:
                    SwitchAStatus = e.Status ? Base.Status.On : Base.Status.Off;
                    break;
                case 1:
                    SwitchBStatus = e.Status ? Base.Status.On : Base.Status.Off;
                    break;
                case 2:
                    SwitchCStatus = e.Status ? Base.Status.On : Base.Status.Off;
                    break;
            }
        }

        /// <summary>
        /// The completion callback is empty, so the reply data is not used here. The new state
        /// appears only once SwitchStatusReceived reports it.
        /// </summary>
        void Switch(byte switchIndex, bool isInOnState)
        {
            Device.SwitchOutput(switchIndex, isInOnState, data =>
            {

            });
        }

        /// <summary>
        /// Requests on when A is anything other than On, and off when it is On. For example, a
        /// reported On leads to Switch(0, false).
        /// </summary>
        private void SwitchA()
        {
            Switch(0, SwitchAStatus != Base.Status.On);
        }

        /// <summary>
        /// Same rule as SwitchA, for output index 1.
        /// </summary>
        private void SwitchB()
        {
            Switch(1, SwitchBStatus != Base.Status.On);
        }

        /// <summary>
        /// Same rule as SwitchA, for output index 2.
        /// </summary>
        private void SwitchC()
        {
            Switch(2, SwitchCStatus != Base.Status.On);
        }
    }
}
