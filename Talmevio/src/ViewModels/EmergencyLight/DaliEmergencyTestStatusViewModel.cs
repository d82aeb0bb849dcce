/*
 * Drives the test column of one ballast row: it keeps the current test type and status, builds the
 * caption shown for them, and sends start and abort commands. Status arrives in two ways.
 * StartTest sets Pending locally after the user confirms, and SetTestTypeAndStatus applies device
 * replies; each change rebuilds the caption. While no test is pending or running, Click shows or
 * hides the start buttons, and otherwise it aborts the test. The caption text also depends on
 * IsConfigurationMode, so that setter rebuilds it too.
 */
using System;
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using System.Windows;
using Extension.DALI.Model;

namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
    public class DaliEmergencyTestStatusViewModel : ViewModelBase
    {
        private readonly DaliCommandsManager _commandsManager;
        private string _testCaption;
        private EmergencyTestTypes _emergencyTestType;
        private EmergencyTestStatus _emergencyTestStatus;
        private bool _isSelected;
        private bool _isConfigurationMode;
        private bool _isButtonVisible;
        private readonly IMessageBoxService _messageBox;

        /// <summary>
        /// Byte device address, kept in step by the owning row's ChangeId.
        /// </summary>
        public byte Id { get; set; }

        /// <summary>
        /// Toggled by Click, cleared after a test starts, and cleared on all rows when a row is
        /// selected.
        /// </summary>
        public bool IsButtonVisible
        {
            get => _isButtonVisible;
            set
            {
                if (_isButtonVisible == value)
                {
                    return;
                }

                _isButtonVisible = value;
                OnPropertyChanged(() => IsButtonVisible);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        public string TestCaption
        {
            get => _testCaption;
            set
            {
                if (_testCaption == value)
                {
                    return;
                }

                _testCaption = value;
                OnPropertyChanged(() => TestCaption);
            }
        }

        public bool IsConfigurationMode
        {
            get => _isConfigurationMode;
            set
            {
                if (_isConfigurationMode == value)
                {
                    return;
                }

                _isConfigurationMode = value;
                OnPropertyChanged(() => IsConfigurationMode);
                SetEmergencyTestCaption();
            }
        }

        public DaliEmergencyTestStatusViewModel(IMessageBoxService messageBox, DaliCommandsManager commandsManager)
        {
            _commandsManager = commandsManager;
            // Starts with no test type before the first caption is built.
            _emergencyTestType = EmergencyTestTypes.NoTest;
            SetEmergencyTestCaption();
            IsButtonVisible = false;
            _messageBox = messageBox;
        }

        private void SetEmergencyTestCaption()
        {
            var testStr = "";
            // The template picked here receives the lowercased test name as its {0} argument.
            var abortTestString = (string)LocalizableStrings.Messages[IsConfigurationMode ? "ActiveAbort" : "ActiveFunction"];
            if (_emergencyTestStatus == EmergencyTestStatus.Running || _emergencyTestStatus == EmergencyTestStatus.Pending)
            {
                switch (_emergencyTestType)
                {
                    // NoTest leaves the caption as it was, even while running or pending.
                    case EmergencyTestTypes.NoTest:
                        return;
                    case EmergencyTestTypes.FunctionTestAsync:
                        testStr = LocalizableStrings.Messages["FunctionTest"].ToString().ToLower();
                        break;
                    case EmergencyTestTypes.PartialDurationTestAsync:
                        testStr = LocalizableStrings.Messages["PartialDurationTest"].ToString().ToLower();
                        break;
                    case EmergencyTestTypes.DurationTestAsync:
                        testStr = LocalizableStrings.Messages["DurationTest"].ToString().ToLower();
                        break;
                    case EmergencyTestTypes.BatteryDurationTestAsync:
                        testStr = LocalizableStrings.Messages["BatteryTest"].ToString().ToLower();
                        break;
                }
                TestCaption = string.Format(abortTestString, testStr);
            }
            // Ready and Done show the start text only in configuration mode; other statuses leave
            // the caption unchanged.
            if (_emergencyTestStatus == EmergencyTestStatus.Ready || _emergencyTestStatus == EmergencyTestStatus.Done)
            {
                TestCaption = IsConfigurationMode ? LocalizableStrings.Messages["Start"].ToString() : "-";
            }
        }

        public void StartFunctionTest()
        {
            StartTest(EmergencyTestTypes.FunctionTestAsync);
        }

        public void StartDurationTest()
        {
            StartTest(EmergencyTestTypes.DurationTestAsync);
        }

        public void StartPartialDurationTest()
        {
            StartTest(EmergencyTestTypes.PartialDurationTestAsync);
        }

        public void StartBatteryTest()
        {
            StartTest(EmergencyTestTypes.BatteryDurationTestAsync);
        }

        private void StartTest(EmergencyTestTypes mode)
        {
            // No is the default answer; any result other than Yes returns without sending.
            if (_messageBox.Show(LocalizableStrings.Messages["DoYouWantToStartTheEmergencyTest"] + Environment.NewLine + LocalizableStrings.Messages["ThisCanTakeALongTime"],
                (string)LocalizableStrings.Messages["StartEmergencyTest"], MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            _emergencyTestType = mode;
            // Pending is set before the command so the caption changes at once; a later status
            // reply overwrites it.
            _emergencyTestStatus = EmergencyTestStatus.Pending;
            SetEmergencyTestCaption();
            // The test type's enum value is sent as the command byte.
            _commandsManager.EmergencyTest((byte) mode, Id);
            IsButtonVisible = false;
        }
        
        public void Click()
        {
            // With no test pending or running, Click only shows or hides the start buttons.
            if (_emergencyTestStatus == EmergencyTestStatus.Ready || _emergencyTestStatus == EmergencyTestStatus.Done)
            {
                IsButtonVisible = !IsButtonVisible;  
                return;
            }
            // Otherwise it aborts: local state is reset to Ready first, test byte 0 is sent, and
            // the caption falls back to the Start text or "-".
            _emergencyTestType = EmergencyTestTypes.NoTest;
            _emergencyTestStatus = EmergencyTestStatus.Ready;
            _commandsManager.EmergencyTest(0, Id);
            SetEmergencyTestCaption();
        }

        public void SetTestTypeAndStatus(EmergencyTestTypes testType, EmergencyTestStatus testStatus)
        {
            // Device replies overwrite any locally set Pending state.
            _emergencyTestType = testType;
            _emergencyTestStatus = testStatus;
            SetEmergencyTestCaption();
        }
    }
}
