/*
 * Switches between read-only and configuration access for the connection and keeps the toggle
 * button's label in step. Turning on configuration access shows a warning that needs OK, except in
 * simulation mode. It is refused outright, with an information box, after a blocking event has
 * arrived. A disconnect event resets everything to read mode and re-allows configuration. The mode
 * is changed only through the IsReadWriteMode setter, which always raises notifications so a bound
 * toggle rereads the real mode.
 */
using System;
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class ReadWriteModeViewModel : NotifyPropertyChanged, IAccessModeController
    {
        public event EventHandler ConfigurationButtonNotification;

        private readonly IMessageBoxService _messageBoxService;
        private readonly IConnectionController _connectionController;

        private readonly ISimulationMode _simulationMode;
        private AccessMode _mode;
        /// <summary>
        /// Set by the blocking event and cleared only by a disconnect. While set, configuration
        /// access cannot be entered outside simulation mode.
        /// </summary>
        private bool _blockConfigurationMode;
        private bool _configurationModeIsAllowed;
        private string _messageOnBlockingConfigurationMode;
        private string _buttonLabel;
        public ReadWriteModeViewModel(
            IMessageBoxService messageBoxService,
            IConnectionController connectionController,
            IEventAggregator eventAggregator,
            ISimulationMode simulationMode)
        {
            _messageBoxService = messageBoxService;
            _connectionController = connectionController;
            _simulationMode = simulationMode;

            _blockConfigurationMode = false;

            ConfigurationModeIsAllowed = true;
            ButtonLabel = lanleLor.Application.Localization.LocalizableStrings.Messages["SwitchToReadWrite"].ToString();

            // Only records the block and its message. The current mode is not changed, so a
            // connection already in configuration access stays in it.
            eventAggregator.GetEvent<BlockConfigurationModeEvent>().Subscribe(message =>
            {
                _blockConfigurationMode = true;
                _messageOnBlockingConfigurationMode = message;
            });

            // Resets the mode field directly without calling ReadOnlyMode. Only IsReadWriteMode is
            // notified, not Mode.
            eventAggregator.GetEvent<DisconnectEvent>().Subscribe(_ =>
            {
                _blockConfigurationMode = false;
                _mode = AccessMode.Read;
                ConfigurationModeIsAllowed = true;
                ButtonLabel = lanleLor.Application.Localization.LocalizableStrings.Messages["SwitchToReadWrite"].ToString();
                OnPropertyChanged(nameof(IsReadWriteMode));
            });
        }

        public void NotifyOnConfigurationButton()
        {
            // The event is raised only when there are subscribers and the mode is not Write. The
            // arguments are passed as null.
            if (ConfigurationButtonNotification != null && Mode != AccessMode.Write)
            {
                ConfigurationButtonNotification(this, null);
            }
        }

        public AccessMode Mode => _mode;

        public bool ConfigurationModeIsAllowed
        {
            get { return _configurationModeIsAllowed; }
            set
            {
                _configurationModeIsAllowed = value;

                // Only the false case changes the label. Setting it back to true leaves the
                // blocked text in place until a mode switch or a disconnect rewrites it.
                if (!_configurationModeIsAllowed)
                {
                    ButtonLabel = lanleLor.Application.Localization.LocalizableStrings.Messages["ConfigurationModeIsBlockedInEts"].ToString();
                }

                OnPropertyChanged(nameof(ConfigurationModeIsAllowed));
            }
        }

        public bool IsReadWriteMode
        {
            get
            {
                return Mode == AccessMode.Write;
            }
            // Both notifications are raised even when the switch was cancelled or blocked. A
            // toggle that was flipped in the UI therefore returns to the unchanged mode.
            set
            {
                OnModeChanged(value);
                OnPropertyChanged(nameof(Mode));
                OnPropertyChanged(nameof(IsReadWriteMode));
            }
        }

        public string ButtonLabel
        {
            get { return _buttonLabel; }
            private set
            {
                _buttonLabel = value;
                OnPropertyChanged(nameof(ButtonLabel));
            }
        }

        private void OnModeChanged(bool changeToConfigurationMode)
        {
            if (changeToConfigurationMode)
            {
                MessageBoxResult result = MessageBoxResult.OK;

                // In simulation mode the block and the warning are both skipped. The result stays
                // OK, and the switch happens directly.
                if (!_simulationMode.IsEnabled)
                {
                    if (_blockConfigurationMode)
                    {
                        // Returns before any state change, so the mode stays Read and the label is
                        // unchanged.
                        _messageBoxService.ShowInformation(_messageOnBlockingConfigurationMode, string.Empty, true);
                        return;
                    }

                    result = _messageBoxService.Show(
                        LocalizableStrings.Instance.GetString("AccessModeMessage"), string.Empty,
                        MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                }

                // Cancel leaves the mode, the label and the connection's read-only state as they
                // were. On OK, the label changes before the connection and the mode field are
                // updated.
                if (result == MessageBoxResult.OK)
                {
                    ButtonLabel = lanleLor.Application.Localization.LocalizableStrings.Messages["SwitchToReadOnly"].ToString();
                    _connectionController.ReadOnlyMode(false);
                    _mode = AccessMode.Write;
                }
            }
            else
            {
                ButtonLabel = lanleLor.Application.Localization.LocalizableStrings.Messages["SwitchToReadWrite"].ToString();
                // Leaving configuration access needs no confirmation and always sets the
                // connection back to read-only.
                _connectionController.ReadOnlyMode(true);
                _mode = AccessMode.Read;
            }
        }
    }
}
