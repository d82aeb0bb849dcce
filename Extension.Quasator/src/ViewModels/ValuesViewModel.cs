/*
 * Values tab. It listens to the device's value events and keeps one display string for each
 * measured quantity and phase, plus the frequency and the total active power. Each incoming
 * reading is routed by value type and output index to a property that raises a change
 * notification. Entering the tab schedules a values refresh. Unload removes both event handlers;
 * until then the device's events keep calling into this tab.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Quasator.Devices;
using System;
using lanleLor.Quasator.Model;

namespace lanleLor.Quasator.ViewModels
{
    internal class ValuesViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Set by the owning device view model to its shared reset view model. Each assignment
        /// raises a change notification.
        /// </summary>
        private ViewModelBase _resetAndControlViewModel;
        private readonly IEnergyDevice _device;

        public ViewModelBase ResetAndControlViewModel
        {
            get { return _resetAndControlViewModel; }
            set
            {
                _resetAndControlViewModel = value;
                OnPropertyChanged("ResetAndControlViewModel");
            }
        }

        /// <summary>
        /// The two subscriptions made here are the ones that Unload removes.
        /// </summary>
        public ValuesViewModel(IEnergyDevice device)
        {
            _device = device;
            _device.ValueRecevied += DeviceValueRecevied;
            _device.ActivePowerTotalRead += DeviceActivePowerTotalRead;
        }

        /// <summary>
        /// Formats with three decimals and a " W" suffix, so 1234.5 becomes "1234.500 W". The
        /// decimal separator follows the current culture.
        /// </summary>
        private void DeviceActivePowerTotalRead(object sender, double e)
        {
            ActivePowerTotal = $"{e:F3} W";
        }

        /// <summary>
        /// The branch is chosen by ValueType together with OutputIndex 0, 1 or 2, for phase A, B or
        /// C, and RenderedValue is stored unchanged. For example, an ActivePower reading with index
        /// 2 goes to ActivePowerC. Any combination that matches no branch, such as Current with
        /// index 3, is dropped without any change.
        /// </summary>
        private void DeviceValueRecevied(object sender, ValueReadEventArgs e)
        {
            if (e.ValueType == Model.ValueType.ActivePower && e.OutputIndex == 0)
            {
                ActivePowerA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.ActivePower && e.OutputIndex == 1)
            {
                ActivePowerB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.ActivePower && e.OutputIndex == 2)
            {
                ActivePowerC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.ApparentPower && e.OutputIndex == 0)
            {
                ApparentPowerA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.ApparentPower && e.OutputIndex == 1)
            {
                ApparentPowerB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.ApparentPower && e.OutputIndex == 2)
            {
                ApparentPowerC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Current && e.OutputIndex == 0)
            {
                CurrentA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Current && e.OutputIndex == 1)
            {
                CurrentB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Current && e.OutputIndex == 2)
            {
                CurrentC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Voltage && e.OutputIndex == 0)
            {
                VoltageA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Voltage && e.OutputIndex == 1)
            {
                VoltageB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Voltage && e.OutputIndex == 2)
            {
                VoltageC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.PowerFactor && e.OutputIndex == 0)
            {
                PowerFactorA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.PowerFactor && e.OutputIndex == 1)
            {
                PowerFactorB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.PowerFactor && e.OutputIndex == 2)
            {
                PowerFactorC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.CrestFactor && e.OutputIndex == 0)
            {
                CrestFactorA = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.CrestFactor && e.OutputIndex == 1)
            {
                CrestFactorB = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.CrestFactor && e.OutputIndex == 2)
            {
                CrestFactorC = e.RenderedValue;
            }
            else if (e.ValueType == Model.ValueType.Frequency)
            {
                // Frequency has no per-phase property, so the output index is not checked for it.
                Frequency = e.RenderedValue;
            }
        }

        /// <summary>
        /// The properties below hold strings that are already formatted and stay null until their
        /// first reading. Each setter raises a change notification even when the new value equals
        /// the old one.
        /// </summary>
        private string _frequency;
        public string Frequency
        {
            get { return _frequency; }
            set
            {
                _frequency = value;
                OnPropertyChanged("Frequency");
            }
        }

        /// <summary>
        /// Filled only by the ActivePowerTotalRead event, never by ValueRecevied.
        /// </summary>
        private string _activePowerTotal;
        public string ActivePowerTotal
        {
            get { return _activePowerTotal; }
            set
            {
                _activePowerTotal = value;
                OnPropertyChanged("ActivePowerTotal");
            }
        }

        /// <summary>
        /// ActivePower readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _activePowerA;
        public string ActivePowerA
        {
            get { return _activePowerA; }
            set
            {
                _activePowerA = value;
                OnPropertyChanged("ActivePowerA");
            }
        }
        private string _activePowerB;
        public string ActivePowerB
        {
            get { return _activePowerB; }
            set
            {
                _activePowerB = value;
                OnPropertyChanged("ActivePowerB");
            }
        }
        private string _activePowerC;
        public string ActivePowerC
        {
            get { return _activePowerC; }
            set
            {
                _activePowerC = value;
                OnPropertyChanged("ActivePowerC");
            }
        }

        /// <summary>
        /// ApparentPower readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _apparentPowerA;
        public string ApparentPowerA
        {
            get { return _apparentPowerA; }
            set
            {
                _apparentPowerA = value;
                OnPropertyChanged("ApparentPowerA");
            }
        }
        private string _apparentPowerB;
        public string ApparentPowerB
        {
            get { return _apparentPowerB; }
            set
            {
                _apparentPowerB = value;
                OnPropertyChanged("ApparentPowerB");
            }
        }
        private string _apparentPowerC;
        public string ApparentPowerC
        {
            get { return _apparentPowerC; }
            set
            {
                _apparentPowerC = value;
                OnPropertyChanged("ApparentPowerC");
            }
        }

        /// <summary>
        /// PowerFactor readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _powerFactorA;
        public string PowerFactorA
        {
            get { return _powerFactorA; }
            set
            {
                _powerFactorA = value;
                OnPropertyChanged("PowerFactorA");
            }
        }
        private string _powerFactorB;
        public string PowerFactorB
        {
            get { return _powerFactorB; }
            set
            {
                _powerFactorB = value;
                OnPropertyChanged("PowerFactorB");
            }
        }
        private string _powerFactorC;
        public string PowerFactorC
        {
            get { return _powerFactorC; }
            set
            {
                _powerFactorC = value;
                OnPropertyChanged("PowerFactorC");
            }
        }

        /// <summary>
        /// CrestFactor readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _crestFactorA;
        public string CrestFactorA
        {
            get { return _crestFactorA; }
            set
            {
                _crestFactorA = value;
                OnPropertyChanged("CrestFactorA");
            }
        }
        private string _crestFactorB;
        public string CrestFactorB
        {
            get { return _crestFactorB; }
            set
            {
                _crestFactorB = value;
                OnPropertyChanged("CrestFactorB");
            }
        }
        private string _crestFactorC;
        public string CrestFactorC
        {
            get { return _crestFactorC; }
            set
            {
                _crestFactorC = value;
                OnPropertyChanged("CrestFactorC");
            }
        }

        /// <summary>
        /// Current readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _currentA;
        public string CurrentA
        {
            get { return _currentA; }
            set
            {
                _currentA = value;
                OnPropertyChanged("CurrentA");
            }
        }
        private string _currentB;
        public string CurrentB
        {
            get { return _currentB; }
            set
            {
                _currentB = value;
                OnPropertyChanged("CurrentB");
            }
        }
        private string _currentC;
        public string CurrentC
        {
            get { return _currentC; }
            set
            {
                _currentC = value;
                OnPropertyChanged("CurrentC");
            }
        }

        /// <summary>
        /// Voltage readings with output index 0, 1 and 2 fill A, B and C.
        /// </summary>
        private string _voltageA;
        public string VoltageA
        {
            get { return _voltageA; }
            set
            {
                _voltageA = value;
                OnPropertyChanged("VoltageA");
            }
        }
        private string _voltageB;
        public string VoltageB
        {
            get { return _voltageB; }
            set
            {
                _voltageB = value;
                OnPropertyChanged("VoltageB");
            }
        }
        private string _voltageC;
        public string VoltageC
        {
            get { return _voltageC; }
            set
            {
                _voltageC = value;
                OnPropertyChanged("VoltageC");
            }
        }

        /// <summary>
        /// Calls the base first, then asks the device to schedule a read. The values arrive later
        /// through the two handlers above, not as a return value.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _device.ScheduleValuesDataRefresh();
        }

        /// <summary>
        /// Removing both handlers stops the device from updating this tab and from holding it
        /// through its events. After this, the displayed values stay as they were.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            _device.ValueRecevied -= DeviceValueRecevied;
            _device.ActivePowerTotalRead -= DeviceActivePowerTotalRead;
        }
    }
}
