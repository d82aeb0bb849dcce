/*
 * Backs one row of the emergency-light list for a single ballast. It holds the row's display name,
 * auto-test text and emergency level, and owns the status and result view models for that ballast.
 * The numeric Id is zero-based, while the shown name is one-based. ChangeId is the one path that
 * keeps Id, Name, Ballast and both child Ids in step. Setting Level refreshes the percent text and
 * also sends the new level to the device, and IsConfigurationMode is passed down to the status
 * view model.
 */
using System;
using Extension.DALI.Localization;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using Microsoft.Practices.Prism.Events;
using System.Globalization;

namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
    public class DaliEmergencyRowViewModel : ViewModelBase, IComparable<DaliEmergencyRowViewModel>
    {
        private readonly DaliCommandsManager _commandsManager;
        private string _name;
        private string _ballast;
        private int _level;
        private string _autoTest;
        private bool _isConfigurationMode;
        private int _id;

        public DaliEmergencyTestStatusViewModel TestStatus { get; }
        public DaliEmergencyTestResultViewModel TestResult { get; }
        /// <summary>
        /// Set by DaliEmergencyViewModel from the latest status reply, true only while a test is
        /// Running, and read when a result reply is filled in.
        /// </summary>
        public bool AnyTestActive { get; set; }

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
                // Forwarded so the status view model can rebuild its caption for the new mode.
                TestStatus.IsConfigurationMode = value;
            }
        }

        public string AutoTest
        {
            get => _autoTest;
            set
            {
                if (_autoTest == value)
                {
                    return;
                }

                _autoTest = value;
                OnPropertyChanged(() => AutoTest);
            }
        }

        public string LevelWithPercents { get; private set; }

        public int Level
        {
            get => _level;
            set
            {
                if (_level == value)
                {
                    return;
                }

                _level = value;
                LevelWithPercents = FormatWithPercents(value);
                OnPropertyChanged(() => Level);
                OnPropertyChanged(() => LevelWithPercents);
                // Any change is sent to the device, whether it was typed in the UI or applied from
                // a device reply; the byte casts keep only the low eight bits in the default
                // unchecked context.
                _commandsManager.SetEmergencyLevel((byte) _level, (byte) Id);
            }
        }

        public string Ballast
        {
            get => _ballast;
            set
            {
                if (_ballast == value)
                {
                    return;
                }

                _ballast = value;
                OnPropertyChanged(() => Ballast);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public int Id
        {
            get => _id;
            private set
            {
                _id = value;
                OnPropertyChanged(() => Id);
            }
        }

        public delegate DaliEmergencyRowViewModel Factory(int id,DaliCommandsManager commandsManager);

        public DaliEmergencyRowViewModel(int id, IMessageBoxService messageBox,
            IEventAggregator eventAggregator, DaliCommandsManager commandsManager)
        {
            _commandsManager = commandsManager;
            TestResult = new DaliEmergencyTestResultViewModel(eventAggregator, commandsManager);
            TestStatus = new DaliEmergencyTestStatusViewModel(messageBox, commandsManager);
            ChangeId(id);
        }

        public void ChangeId(int id)
        {
            Id = id;
            // One-based for display: Id 0 shows as "1".
            Name = (Id + 1).ToString(CultureInfo.InvariantCulture);
            Ballast = string.Format("{0} {1}", LocalizableStrings.Messages["Ballast"], Id + 1);
            // Both children address the device with this byte id, so they must be updated whenever
            // the row's id changes, as on a ballast swap.
            TestResult.Id = (byte) id;
            TestStatus.Id = (byte) id;
        }

        private static string FormatWithPercents(int value)
        {
            // Appends a rounded percentage to the raw level; for example 127 gives "127 (50%)" and
            // 254 gives "254 (100%)".
            return string.Format("{0} ({1}%)", value, (int) Math.Round(0.3937007874015748*value));
        }

        public void ShowEmergencyTestResult()
        {
            TestResult.Load();
        }

        public int CompareTo(DaliEmergencyRowViewModel other)
        {
            // Orders rows by Id; any row sorts after null.
            return other == null ? 1 : Id.CompareTo(other.Id);
        }
    }
}
