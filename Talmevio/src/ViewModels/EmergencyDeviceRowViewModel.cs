/*
 * One row of the emergency-light overview: a DALI emergency device of one channel with its last
 * test (type, status and their texts), the failures and timeout reported by the test result, the
 * battery capacity and the emergency level. EmergencyOverviewViewModel creates the rows and fills
 * them from the gateway's replies.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Status = lanleLor.Base.Status;

namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// A plain holder that the overview fills: every setter stores its value and raises
    /// PropertyChanged on each assignment, even when the value is the same, and no setter changes
    /// any other property.
    /// </summary>
    public class EmergencyDeviceRowViewModel : ViewModelBase
    {
        /// <summary>
        /// Both enums hold their default value (zero) until they are set, and LastTest and
        /// LastTestStatusRendered are separate fields, not derived from them.
        /// </summary>
        private EmergencyTestStatus _lastTestStatus;
        private EmergencyTestTypes _lastTestType;
        /// <summary>
        /// Each text starts as "-", which the row shows until a value is set.
        /// </summary>
        private string _lastTest = "-";
        private string _lastTestStatusRendered = "-";
        private string _emergencyTestResult = "-";
        private string _batteryCapacity = "-";
        private string _emergencyLevel = "-";
        /// <summary>
        /// The five Status fields start at the default of Status and are set one at a time; none of
        /// them affects another.
        /// </summary>
        private Status _restModeStatus;
        private Status _inhibitModeStatus;
        private Status _converterFailure;
        private Status _lampFailure;
        private Status _testTimeout;
        private bool _autoTestPossible;

        /// <summary>
        /// Of its arguments, the row keeps only the channel, the number and the enabled state;
        /// IsEnabled is not declared in this class, so this sets the one the base view model
        /// provides.
        /// </summary>
        public EmergencyDeviceRowViewModel(byte channel, int number, ICommandSender commandSender, IEventAggregator eventAggregator,
            ICommunicationController communicationController, LightDeviceDescription lightDeviceDescription, bool isEnabled)
        {
            Channel = channel;
            Number = number;
            IsEnabled = isEnabled;
        }

        /// <summary>
        /// Channel and Number are fixed at construction; together they name the device that the row
        /// shows.
        /// </summary>
        public byte Channel { get; }

        /// <summary>
        /// The device's short address on its channel.
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// Setting the status does not update LastTestStatusRendered; the two stay in step only
        /// through the code that sets them.
        /// </summary>
        public EmergencyTestStatus LastTestStatus { get => _lastTestStatus; set { _lastTestStatus = value; OnPropertyChanged(); } }

        public EmergencyTestTypes LastTestType { get => _lastTestType; set { _lastTestType = value; OnPropertyChanged(); } }

        public string LastTest { get => _lastTest; set { _lastTest = value; OnPropertyChanged(); } }

        public string LastTestStatusRendered { get => _lastTestStatusRendered; set { _lastTestStatusRendered = value; OnPropertyChanged(); } }

        /// <summary>
        /// The result, capacity and level are stored as ready-made texts, not numbers, so the row
        /// does no formatting of its own.
        /// </summary>
        public string EmergencyTestResult { get => _emergencyTestResult; set { _emergencyTestResult = value; OnPropertyChanged(); } }

        public string BatteryCapacity { get => _batteryCapacity; set { _batteryCapacity = value; OnPropertyChanged(); } }

        public string EmergencyLevel { get => _emergencyLevel; set { _emergencyLevel = value; OnPropertyChanged(); } }

        public Status RestModeStatus { get => _restModeStatus; set { _restModeStatus = value; OnPropertyChanged(); } }

        public Status InhibitModeStatus { get => _inhibitModeStatus; set { _inhibitModeStatus = value; OnPropertyChanged(); } }

        public Status ConverterFailure { get => _converterFailure; set { _converterFailure = value; OnPropertyChanged(); } }

        public Status LampFailure { get => _lampFailure; set { _lampFailure = value; OnPropertyChanged(); } }

        public Status TestTimeout { get => _testTimeout; set { _testTimeout = value; OnPropertyChanged(); } }

        /// <summary>
        /// False until set.
        /// </summary>
        public bool AutoTestPossible { get => _autoTestPossible; set { _autoTestPossible = value; OnPropertyChanged(); } }
    }
}
