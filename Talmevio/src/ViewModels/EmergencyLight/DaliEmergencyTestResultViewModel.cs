/*
 * Shows the emergency test result of one ballast as a fixed list of captioned key/value rows, each
 * starting as "-". Load fills in the converter number and publishes itself to the busy indicator
 * with a progress tracker for the two pending commands. It then selects the device and requests
 * its test status, then its result. When the result arrives, FillData decodes the flag bytes into
 * Yes/No rows and the data byte into battery text, then clears Progress. The extra button provided
 * by DaliUpdateEmergencyTests reruns Load, and Cancel publishes null to the indicator.
 */
using Extension.DALI.Localization;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
    public class DaliEmergencyTestResultViewModel : CollectionViewModelBase<KeyValueViewModel>, ICancellableViewModel
    {
        private readonly IEventAggregator _eventAggregator;
       
        /// <summary>
        /// Zero-based device address set by the owning row; displayed as Id + 1.
        /// </summary>
        public byte Id { get; set; }
        private PropertiesReadingProgressViewModel _progress;
        private readonly string _yes;
        private readonly string _no;
        private readonly DaliUpdateEmergencyTests _update;
        private readonly DaliCommandsManager _commandsManager;

        public PropertiesReadingProgressViewModel Progress
        {
            get => _progress;
            set
            {
                if (_progress == value) return;
                _progress = value;
                OnPropertyChanged(() => Progress);
            }
        }

        public DaliEmergencyTestResultViewModel(IEventAggregator eventAggregator, DaliCommandsManager commandsManager)
        {
            _update = new DaliUpdateEmergencyTests(this);
            _eventAggregator = eventAggregator;
            _commandsManager = commandsManager;
            // Keys serve both as localization keys for captions and as lookup keys; every key
            // later used with First must be added here, or First throws.
            Add(new KeyValueViewModel("ConverterNumber"));
            Add(new KeyValueViewModel("AnyEmergencyTestActive"));
            Add(new KeyValueViewModel("FunctionTestFinished"));
            Add(new KeyValueViewModel("PartialDurationTestFinished"));
            Add(new KeyValueViewModel("DurationTestFinished"));
            Add(new KeyValueViewModel("TestResultErrorOccured"));
            Add(new KeyValueViewModel("BatteryRequestFinished"));
            Add(new KeyValueViewModel("ConverterFailure"));
            Add(new KeyValueViewModel("BatteryOperateDurationTooShort"));
            Add(new KeyValueViewModel("BatteryFailure"));
            Add(new KeyValueViewModel("LampFailure"));
            Add(new KeyValueViewModel("FunctionTestTimeoutOccured"));
            Add(new KeyValueViewModel("DurationTestTimeoutOccured"));
            Add(new KeyValueViewModel("FunctionTestNotPassed"));
            Add(new KeyValueViewModel("DurationTestNotPassed"));
            Add(new KeyValueViewModel("TestResultData"));
            _yes = (string)LocalizableStrings.Messages["Yes"];
            _no = (string)LocalizableStrings.Messages["No"];
        }

        public void Load()
        {
            this.First(i => i.Key == "ConverterNumber").Value = (Id + 1).ToString(CultureInfo.InvariantCulture);
            var commands = new List<string>
            {
                "EmergencyTestResult",
                "EmergencyTestStatus"
            };
            // Progress is created before the commands are sent and is cleared in FillData.
            Progress = new PropertiesReadingProgressViewModel(commands, _eventAggregator, false);
            // Publishing this view model hands it to the busy indicator; Cancel later publishes
            // null in its place.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(this);
            Progress.Start();
            _commandsManager.SetCurrentDevice(Id);
            // Status is requested before result so the row's AnyTestActive flag is current when
            // FillData runs.
            _commandsManager.EmergencyTestStatus(Id);
            _commandsManager.EmergencyTestResult(Id);
        }

        #region Implementation of ICancellableViewModel

        public ICanCancelController CanCancelController { get; set; }

        public void Cancel()
        {
            // Publishes null in place of this view model; commands already sent are not called off
            // here.
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        public bool CanCancel()
        {
            return true;
        }

        /// <summary>
        /// Exposes the update helper, whose Update reruns Load.
        /// </summary>
        public ViewModelBase AdditionalButtons => _update;

        public string CancelButtonCaption => null;

        public Visibility CancelButtonVisibility => Visibility.Visible;

        #endregion

        public void FillData(bool anyTestActive, int testResult2, int testResult3, int testResult4)
        {
            // The Yes/No for AnyEmergencyTestActive comes from the row's last status reply, not
            // from the result bytes.
            this.First(i => i.Key == "AnyEmergencyTestActive").Value = anyTestActive ? _yes : _no;
            // testResult2 supplies bits 0 to 4 and testResult3 bits 0 to 7, each turned into Yes
            // or No by GetResponse.
            GetResponse(testResult2, 0, "FunctionTestFinished");
            GetResponse(testResult2, 1, "PartialDurationTestFinished");
            GetResponse(testResult2, 2, "DurationTestFinished");
            GetResponse(testResult2, 3, "TestResultErrorOccured");
            GetResponse(testResult2, 4, "BatteryRequestFinished");
            GetResponse(testResult3, 0, "ConverterFailure");
            GetResponse(testResult3, 1, "BatteryOperateDurationTooShort");
            GetResponse(testResult3, 2, "BatteryFailure");
            GetResponse(testResult3, 3, "LampFailure");
            GetResponse(testResult3, 4, "FunctionTestTimeoutOccured");
            GetResponse(testResult3, 5, "DurationTestTimeoutOccured");
            GetResponse(testResult3, 6, "FunctionTestNotPassed");
            GetResponse(testResult3, 7, "DurationTestNotPassed");
            GetTestResultData(testResult2, testResult4, "TestResultData");
            // Clearing Progress marks the read as finished.
            Progress = null;
        }

        private void GetTestResultData(int testResult2, int testResult4, string key)
        {
            // Bits 1 to 4 of testResult2 decide how testResult4 is shown below.
            var batteryRequestFinished = DaliResponseDispatcher.GetBitValue((byte)testResult2, 1);
            var batteryOperateDuringTestFinished = DaliResponseDispatcher.GetBitValue((byte)testResult2, 2);
            var testResultErrorOccured = DaliResponseDispatcher.GetBitValue((byte)testResult2, 3);
            var batteryTestFinished = DaliResponseDispatcher.GetBitValue((byte)testResult2, 4);
            
            var keyValue = this.First(i => i.Key == key);
            // With bit 2 set, testResult4 is doubled, and 255 uses " >=" instead of ":"; so 30
            // gives 60 and 255 gives ">= 510" in the localized format.
            if (batteryOperateDuringTestFinished)
            {
                var str = (string) LocalizableStrings.Messages["BatteryDuration"];
                var value = testResult4*2;
                keyValue.Value = string.Format(str, testResult4 == 255 ? " >=" : ":", value);
            }
            else
            {
                // Otherwise, with bit 1 or bit 4 set and bit 3 clear, testResult4 is scaled as a
                // share of 255, so 128 gives 50%; in every other case the row keeps its previous
                // text.
                if ((batteryRequestFinished || batteryTestFinished) && !testResultErrorOccured)
                {
                    var value = Math.Round(testResult4 * 100d / 255d);
                    var str = (string) LocalizableStrings.Messages["BatteryStatus"];
                    keyValue.Value = string.Format("{0}: {1}%", str, value);
                }
            }
        }

        private void GetResponse(int testResult, byte offset, string key)
        {
            // Shows Yes when GetBitValue reports the bit at offset as set in the low byte of
            // testResult.
            this.First(i => i.Key == key).Value = DaliResponseDispatcher.GetBitValue((byte)testResult, offset) ? _yes : _no;
        }
    }

    /// <summary>
    /// One row of the result list: a key, its localized caption and a value that starts as "-" and
    /// notifies only on change.
    /// </summary>
    public class KeyValueViewModel : ViewModelBase
    {
        private string _value;

        public KeyValueViewModel(string key)
        {
            Key = key;
            _value = "-";
            Caption = (string)LocalizableStrings.Messages[key];
        }

        public string Key { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                if (_value == value)
                {
                    return;
                }

                _value = value;
                OnPropertyChanged(() => Value);
            }
        }
    }
}
