/*
 * Turns raw meter readings into display text for a view. The constructor subscribes to change
 * notifications from the shared data object's Read member. Each notification names one reading.
 * The handler decodes that reading with DataPointTypesConverter.DecodeF32 and formats it with a
 * fixed number of decimals and a unit suffix. It then assigns the result to the matching string
 * property, whose setter raises PropertyChanged for the bound view. Unload removes the
 * subscription, so handling stops once the view model is torn down.
 */
using System.Collections.Generic;
using System.ComponentModel;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Interfaces;

namespace lanleLor.Quasator.ViewModels
{
    /// <summary>
    /// All state is held as ready-to-show strings. The view binds to text and never does numeric
    /// formatting itself, so changing a format or unit here changes what the user sees everywhere.
    /// </summary>
    public class QuasatorValuesViewModel : ViewModelBase
    {
        #region Constants

        #region Units

        /// <summary>
        /// Each unit starts with a space, so appending it to a number gives text such as "230.000
        /// V" rather than "230.000V".
        /// </summary>
        private const string ApparentPowerUnit = " VA";
        private const string WattUnit = " W";
        private const string CurrentUnit = " A";
        private const string VoltageUnit = " V";
        private const string FrequencyUnit = " Hz";

        #endregion

        #region Formats

        /// <summary>
        /// Standard fixed-point format strings give the number of decimals. For example, F2 turns
        /// 49.987 into "49.99", and F0 turns 1234.6 into "1235". ToString is called without a
        /// culture, so the decimal separator follows the current thread culture.
        /// </summary>
        public const string FrequencyFormat = "F2";
        public const string CurrentFormat = "F3";
        public const string VoltageFormat = "F3";
        public const string PowerAndCrestFactorFormat = "F2";
        public const string ActiveAndApparentPowerFormat = "F0";

        #endregion

        #endregion

        #region Member

        /// <summary>
        /// Kept so that Unload can detach the handler from the same Read object the constructor
        /// attached it to.
        /// </summary>
        private readonly IData _commonData;

        /// <summary>
        /// These hold formatted text and stay null until the first notification for that reading
        /// arrives, so a bound view shows nothing before then.
        /// </summary>
        private string _frequency;
        private string _activePowerTotal;
        private string _activePowerA;
        private string _activePowerB;
        private string _activePowerC;
        private string _apparentPowerA;
        private string _apparentPowerB;
        private string _apparentPowerC;
        private string _powerFactorA;
        private string _powerFactorB;
        private string _powerFactorC;
        private string _crestFactorA;
        private string _crestFactorB;
        private string _crestFactorC;
        private string _currentA;
        private string _currentB;
        private string _currentC;
        private string _voltageA;
        private string _voltageB;
        private string _voltageC;

        private ViewModelBase _switchOnViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// The cast to INotifyPropertyChanged throws InvalidCastException if Read does not
        /// implement it. From here on, the Read object holds a reference to this instance until
        /// Unload runs.
        /// </summary>
        public QuasatorValuesViewModel(IData commonData)
        {
            _commonData = commonData;
            ((INotifyPropertyChanged)commonData.Read).PropertyChanged += QuasatorValuesViewModelPropertyChanged;
        }

        #endregion

        #region Properties

        public ViewModelBase SwitchOnViewModel
        {
            get { return _switchOnViewModel; }
            set
            {
                // Skips the notification when the same reference is assigned again, so bindings
                // are not refreshed for no change.
                if (_switchOnViewModel == value) return;
                _switchOnViewModel = value;
                OnPropertyChanged(() => SwitchOnViewModel);
            }
        }

        /// <summary>
        /// Unlike SwitchOnViewModel, this setter and the other reading setters have no equality
        /// check. Every incoming update raises PropertyChanged even when the formatted text is
        /// unchanged.
        /// </summary>
        public string Frequency
        {
            get { return _frequency; }
            set
            {
                _frequency = value;
                OnPropertyChanged(() => Frequency);
            }
        }

        public string ActivePowerTotal
        {
            get { return _activePowerTotal; }
            set
            {
                _activePowerTotal = value;
                OnPropertyChanged(() => ActivePowerTotal);
            }
        }

        public string ActivePowerA
        {
            get { return _activePowerA; }
            set
            {
                _activePowerA = value;
                OnPropertyChanged(() => ActivePowerA);
            }
        }

        public string ActivePowerB
        {
            get { return _activePowerB; }
            set
            {
                _activePowerB = value;
                OnPropertyChanged(() => ActivePowerB);
            }
        }

        public string ActivePowerC
        {
            get { return _activePowerC; }
            set
            {
                _activePowerC = value;
                OnPropertyChanged(() => ActivePowerC);
            }
        }

        public string ApparentPowerA
        {
            get { return _apparentPowerA; }
            set
            {
                _apparentPowerA = value;
                OnPropertyChanged(() => ApparentPowerA);
            }
        }

        public string ApparentPowerB
        {
            get { return _apparentPowerB; }
            set
            {
                _apparentPowerB = value;
                OnPropertyChanged(() => ApparentPowerB);
            }
        }

        public string ApparentPowerC
        {
            get { return _apparentPowerC; }
            set
            {
                _apparentPowerC = value;
                OnPropertyChanged(() => ApparentPowerC);
            }
        }

        public string PowerFactorA
        {
            get { return _powerFactorA; }
            set
            {
                _powerFactorA = value;
                OnPropertyChanged(() => PowerFactorA);
            }
        }

        public string PowerFactorB
        {
            get { return _powerFactorB; }
            set
            {
                _powerFactorB = value;
                OnPropertyChanged(() => PowerFactorB);
            }
        }

        public string PowerFactorC
        {
            get { return _powerFactorC; }
            set
            {
                _powerFactorC = value;
                OnPropertyChanged(() => PowerFactorC);
            }
        }

        public string CrestFactorA
        {
            get { return _crestFactorA; }
            set
            {
                _crestFactorA = value;
                OnPropertyChanged(() => CrestFactorA);
            }
        }

        public string CrestFactorB
        {
            get { return _crestFactorB; }
            set
            {
                _crestFactorB = value;
                OnPropertyChanged(() => CrestFactorB);
            }
        }

        public string CrestFactorC
        {
            get { return _crestFactorC; }
            set
            {
                _crestFactorC = value;
                OnPropertyChanged(() => CrestFactorC);
            }
        }

        public string CurrentA
        {
            get { return _currentA; }
            set
            {
                _currentA = value;
                OnPropertyChanged(() => CurrentA);
            }
        }

        public string CurrentB
        {
            get { return _currentB; }
            set
            {
                _currentB = value;
                OnPropertyChanged(() => CurrentB);
            }
        }

        public string CurrentC
        {
            get { return _currentC; }
            set
            {
                _currentC = value;
                OnPropertyChanged(() => CurrentC);
            }
        }

        public string VoltageA
        {
            get { return _voltageA; }
            set
            {
                _voltageA = value;
                OnPropertyChanged(() => VoltageA);
            }
        }

        public string VoltageB
        {
            get { return _voltageB; }
            set
            {
                _voltageB = value;
                OnPropertyChanged(() => VoltageB);
            }
        }

        public string VoltageC
        {
            get { return _voltageC; }
            set
            {
                _voltageC = value;
                OnPropertyChanged(() => VoltageC);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Runs on whatever thread raises Read's PropertyChanged. It updates at most one display
        /// property per call, chosen by e.PropertyName.
        /// </summary>
        private void QuasatorValuesViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Lets the handler read a member by name at runtime, for example
            // senderDynamic.VoltageA, without a static type for the reading object.
            dynamic senderDynamic = sender;

            // The sender must also implement IDictionary<string, object>, or this cast throws.
            // Names that are not present as keys are ignored, so a notification for a reading that
            // has not been stored cannot reach the dynamic member access below.
            if (!((IDictionary<string, object>)sender).ContainsKey(e.PropertyName))
                return;

            // Property names without a case fall through and are silently ignored, so a new
            // reading needs both a case here and a display property.
            switch (e.PropertyName)
            {
                case "ActivePowerTotal":
                    // Active power is decoded and shown with no decimals. For example, a decoded
                    // 1234.6 becomes "1235 W". Every case passes true as DecodeF32's second
                    // argument.
                    ActivePowerTotal = DataPointTypesConverter.DecodeF32(senderDynamic.ActivePowerTotal, true).ToString(ActiveAndApparentPowerFormat) + WattUnit;
                    break;
                case "ActivePowerA":
                    ActivePowerA = DataPointTypesConverter.DecodeF32(senderDynamic.ActivePowerA, true).ToString(ActiveAndApparentPowerFormat) + WattUnit;
                    break;
                case "ActivePowerB":
                    ActivePowerB = DataPointTypesConverter.DecodeF32(senderDynamic.ActivePowerB, true).ToString(ActiveAndApparentPowerFormat) + WattUnit;
                    break;
                case "ActivePowerC":
                    ActivePowerC = DataPointTypesConverter.DecodeF32(senderDynamic.ActivePowerC, true).ToString(ActiveAndApparentPowerFormat) + WattUnit;
                    break;
                case "ApparentPowerA":
                    // Apparent power uses the same no-decimal format as active power but the VA
                    // suffix. For example, a decoded 1500.2 becomes "1500 VA".
                    ApparentPowerA = DataPointTypesConverter.DecodeF32(senderDynamic.ApparentPowerA, true).ToString(ActiveAndApparentPowerFormat) + ApparentPowerUnit;
                    break;
                case "ApparentPowerB":
                    ApparentPowerB = DataPointTypesConverter.DecodeF32(senderDynamic.ApparentPowerB, true).ToString(ActiveAndApparentPowerFormat) + ApparentPowerUnit;
                    break;
                case "ApparentPowerC":
                    ApparentPowerC = DataPointTypesConverter.DecodeF32(senderDynamic.ApparentPowerC, true).ToString(ActiveAndApparentPowerFormat) + ApparentPowerUnit;
                    break;
                case "PowerFactorA":
                    // Power factor is a ratio with no unit, so only the two-decimal format is
                    // applied. For example, a decoded 0.956 becomes "0.96".
                    PowerFactorA = DataPointTypesConverter.DecodeF32(senderDynamic.PowerFactorA, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "PowerFactorB":
                    PowerFactorB = DataPointTypesConverter.DecodeF32(senderDynamic.PowerFactorB, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "PowerFactorC":
                    PowerFactorC = DataPointTypesConverter.DecodeF32(senderDynamic.PowerFactorC, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "CrestFactorA":
                    // Crest factor shares the power-factor format and also has no unit. For
                    // example, a decoded 1.414 becomes "1.41".
                    CrestFactorA = DataPointTypesConverter.DecodeF32(senderDynamic.CrestFactorA, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "CrestFactorB":
                    CrestFactorB = DataPointTypesConverter.DecodeF32(senderDynamic.CrestFactorB, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "CrestFactorC":
                    CrestFactorC = DataPointTypesConverter.DecodeF32(senderDynamic.CrestFactorC, true).ToString(PowerAndCrestFactorFormat);
                    break;
                case "CurrentA":
                    // Current keeps three decimals. For example, a decoded 5.2 becomes "5.200 A".
                    CurrentA = DataPointTypesConverter.DecodeF32(senderDynamic.CurrentA, true).ToString(CurrentFormat) + CurrentUnit;
                    break;
                case "CurrentB":
                    CurrentB = DataPointTypesConverter.DecodeF32(senderDynamic.CurrentB, true).ToString(CurrentFormat) + CurrentUnit;
                    break;
                case "CurrentC":
                    CurrentC = DataPointTypesConverter.DecodeF32(senderDynamic.CurrentC, true).ToString(CurrentFormat) + CurrentUnit;
                    break;
                case "VoltageA":
                    // Voltage also keeps three decimals. For example, a decoded 230.12 becomes
                    // "230.120 V".
                    VoltageA = DataPointTypesConverter.DecodeF32(senderDynamic.VoltageA, true).ToString(VoltageFormat) + VoltageUnit;
                    break;
                case "VoltageB":
                    VoltageB = DataPointTypesConverter.DecodeF32(senderDynamic.VoltageB, true).ToString(VoltageFormat) + VoltageUnit;
                    break;
                case "VoltageC":
                    VoltageC = DataPointTypesConverter.DecodeF32(senderDynamic.VoltageC, true).ToString(VoltageFormat) + VoltageUnit;
                    break;
                case "Frequency":
                    // Frequency has two decimals. For example, a decoded 49.987 becomes "49.99
                    // Hz". Although Frequency is the first property declared, its case is last
                    // here, and the order of cases has no effect.
                    Frequency = DataPointTypesConverter.DecodeF32(senderDynamic.Frequency, true).ToString(FrequencyFormat) + FrequencyUnit;
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaching the handler matters: without it, Read keeps this instance alive and keeps
        /// updating properties of a view model that is no longer shown. The removal uses the same
        /// method group as the subscription in the constructor, so it matches that handler.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            ((INotifyPropertyChanged)_commonData.Read).PropertyChanged -= QuasatorValuesViewModelPropertyChanged;
        }

        #endregion
    }
}
