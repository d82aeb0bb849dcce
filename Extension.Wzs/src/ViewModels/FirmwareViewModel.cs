/*
 * Presents a sensor's firmware, bootloader and hardware versions, its run state and its decoded
 * serial number, and drives a firmware update from a chosen file. Values start as "-" and are
 * filled from the model's read-data dictionary, whose change events trigger re-reading either the
 * serial or the version block. Display updates from those paths are queued onto the WPF dispatcher
 * so bound properties change on the UI thread. An update runs on a background task that reports
 * through this object's Log method and posts its completion back to the captured UI context.
 * Whether an update may start depends on two things: a file must be selected, and the device must
 * be in configuration mode, which arrives through SwitchToReadWriteEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Firmware;
using lanleLor.Utils;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.Localization;
using System.Runtime.CompilerServices;

namespace lanleLor.Wzs.ViewModels
{
    /// <summary>
    /// Implements IFirmwareUpdateLogger so this instance can be handed to the updater and the
    /// updater's messages end up in the application log.
    /// </summary>
    public class FirmwareViewModel : WzsViewModelBase, IFirmwareUpdateLogger, IChannelAssociatedElement
    {
        private readonly Logger _logger = Logger.GetLogger();
        private readonly IWzsModel _wzsModel;
        private readonly IFirmwareProvider _firmwareProvider;
        private FileInfo _selectedFirmwareFile;
        private string _firmwareVersion;
        private string _bootLoadedVersion;
        private string _hardwareVersion;
        private string _stateOfSensor;
        private string _wesaSerial;
        private bool _canStartUpdate;
        /// <summary>
        /// Set only by SetReadOnlyMode, so it stays false until the first SwitchToReadWriteEvent
        /// arrives and updates remain disabled until then.
        /// </summary>
        private bool _isInConfigurationMode;
        private BootState _bootState;
        private readonly IChannelsListController _channelsListController;
        private readonly IEventAggregator _eventAggregator;

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }

            set
            {
                _firmwareVersion = value;
                OnPropertyChanged(() => FirmwareVersion);
            }
        }

        public string BootloaderVersion
        {
            get
            {
                return _bootLoadedVersion;
            }

            set
            {
                _bootLoadedVersion = value;
                OnPropertyChanged(() => BootloaderVersion);
            }
        }

        public string HardwareVersion
        {
            get
            {
                return _hardwareVersion;
            }

            set
            {
                _hardwareVersion = value;
                OnPropertyChanged(() => HardwareVersion);
            }
        }

        public string StateOfSensor
        {
            get
            {
                return _stateOfSensor;
            }

            set
            {
                _stateOfSensor = value;
                OnPropertyChanged(() => StateOfSensor);
            }
        }

        public string WesaSerial
        {
            get
            {
                return _wesaSerial;
            }

            set
            {
                _wesaSerial = value;
                OnPropertyChanged(() => WesaSerial);
            }
        }
        public IFirmwareUpdater FirmwareUpdater { get; private set; }
        public IFirmwareUpdateProgressLogger FirmwareUpdateProgressLogger { get; private set; }
        /// <summary>
        /// Fetched once in the constructor, so files added later appear only in a new instance.
        /// </summary>
        public IEnumerable<FileInfo> FirmwareFiles { get; set; }

        public FileInfo SelectedFirmwareFile
        {
            get
            {
                return _selectedFirmwareFile;
            }

            set
            {
                // Selecting a file sets the stored half of CanStartUpdate, and clearing the
                // selection to null disables the update.
                _selectedFirmwareFile = value;
                CanStartUpdate = _selectedFirmwareFile != null;
                OnPropertyChanged(() => SelectedFirmwareFile);
            }
        }

        public bool CanStartUpdate
        {
            get
            {
                // Both conditions must hold: the stored flag (a file is selected and no update is
                // running, since StartUpdate clears it) and configuration mode.
                return _canStartUpdate && _isInConfigurationMode;
            }

            set
            {
                // Only the stored flag is written, so assigning true still reads back false while
                // the device is read-only.
                _canStartUpdate = value;
                OnPropertyChanged(() => CanStartUpdate);
            }
        }

        public BootState BootState
        {
            get
            {
                return _bootState;
            }

            set
            {
                _bootState = value;
                OnPropertyChanged(() => BootState);
            }
        }

        public FirmwareViewModel(IWzsModel model, IFirmwareProvider firmwareProvider,
            IFirmwareUpdateProgressLogger firmwareUpdateProgressLogger, IChannelsListController channelsListController, IEventAggregator eventAggregator)
            : base(model)
        {
            this._wzsModel = model;
            this._channelsListController = channelsListController;
            this._firmwareProvider = firmwareProvider;
            FirmwareUpdater = model.FirmwareUpdater;
            FirmwareFiles = firmwareProvider.GetAvailableFirmwareFiles();
            FirmwareUpdateProgressLogger = firmwareUpdateProgressLogger;
            // Placeholders are set before any data is read, so the view shows "-" until values
            // arrive. The state and serial are then read once right away to cover values already
            // present in the read data.
            FirmwareVersion = "-";
            BootloaderVersion = "-";
            HardwareVersion = "-";
            StateOfSensor = "-";
            WesaSerial = "-";
            ((INotifyPropertyChanged)model.Data.Read).PropertyChanged += FirmwareViewModelPropertyChanged;
            ReadBootVersion();
            ReadWesaSerial(model.Data);
            this._eventAggregator = eventAggregator;
            this._eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetReadOnlyMode);
        }

        /// <summary>
        /// Copies the version strings cached on the model and is used on page entry, whereas
        /// RefreshVersionInformation queries the device over the bootloader link.
        /// </summary>
        private void RefreshFirmwareInformation()
        {
            FirmwareVersion = Model.FirmwareVersion;
            BootloaderVersion = Model.BootloaderVersion;
            HardwareVersion = Model.HardwareVersion;
        }

        /// <summary>
        /// Maps Model.StateOfSensor to a localized label: 0 becomes "Bootloader", 1 becomes
        /// "Application", and any other value becomes the "Unknown" text from the AnalogDevice
        /// string table. The state is read when the action runs, not when it is queued.
        /// </summary>
        private void ReadBootVersion()
        {
            try
            {
                Action action = () =>
                {
                    switch (Model.StateOfSensor)
                    {
                        case 0:
                            StateOfSensor = LocalizableStrings.GetValue(LocalizableStrings.Messages, "Bootloader");
                            break;
                        case 1:
                            StateOfSensor = LocalizableStrings.GetValue(LocalizableStrings.Messages, "Application");
                            break;
                        default:
                            StateOfSensor = LocalizableStrings.GetValue(AnalogDevice.Localization.LocalizableStrings.Messages, "Unknown");
                            break;
                    }
                };
                // BeginInvoke returns at once and the label is set later on the UI thread, so it
                // replaces any StateOfSensor value assigned just before this call.
                Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error when reading boot version.");
            }
        }

        /// <summary>
        /// Decodes the "PID_WESA_SERIAL" entry, if present, as single digits. Digits 0 and 1 form a
        /// two-digit year added to 2000, digits 2 and 3 form a week number, and digits 4 to 8 form
        /// the serial text. For example, digits 3,7,0,9,4,0,1,2,5 give year 2000+37, week 9 with no
        /// leading zero, and serial "40125", where the zeros survive because each digit is appended
        /// as text. If the key is absent, the current text is left unchanged.
        /// </summary>
        private void ReadWesaSerial(IData data)
        {
            try
            {
                object value;
                if (((IDictionary<string, object>)data.Read).TryGetValue("PID_WESA_SERIAL", out value))
                {
                    string year = Localization.LocalizableStrings.Messages["Year"].ToString();
                    string week = Localization.LocalizableStrings.Messages["Week"].ToString();
                    string serialNumber = Localization.LocalizableStrings.Messages["SerialNumber"].ToString();
                    var wesaSerial = ArrayUtils.ConvertToIntArray(value);
                    Action action = () =>
                    {
                        WesaSerial = String.Format("{0}: {1}, {2}: {3}, {4}: {5}", year, 2000 + wesaSerial[0] * 10 + wesaSerial[1],
                            week, wesaSerial[2] * 10 + wesaSerial[3],
                            serialNumber, wesaSerial[4] + "" + wesaSerial[5] + "" + wesaSerial[6] + "" + wesaSerial[7] + "" + wesaSerial[8]);
                    };
                    Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.Normal);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error when reading WES/A serial.");
            }
        }

        /// <summary>
        /// Handles SwitchToReadWriteEvent, whose payload is true in read-only mode. Raising
        /// CanStartUpdate makes the view re-read the combined getter even though the stored flag is
        /// unchanged.
        /// </summary>
        private void SetReadOnlyMode(bool isInReadOnlyMode)
        {
            _isInConfigurationMode = !isInReadOnlyMode;
            OnPropertyChanged(() => CanStartUpdate);
        }

        /// <summary>
        /// Reacts to read-data changes by key name and ignores all other keys.
        /// </summary>
        private void FirmwareViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PID_WESA_SERIAL")
            {
                ReadWesaSerial(_wzsModel.Data);
            }
            else if (e.PropertyName == "PID_BOOT_VERSION")
            {
                // Runs synchronously and sets StateOfSensor to the bootloader's text;
                // ReadBootVersion then queues the localized label, which lands afterwards and
                // replaces it.
                RefreshVersionInformation();
                ReadBootVersion();
            }
        }

        public void StartUpdate()
        {
            // Disabled first so a second request cannot start a parallel update while this one
            // runs.
            CanStartUpdate = false;
            FirmwareUpdateProgressLogger.CurrentAction = String.Empty;
            // Captured on the calling UI thread so the completion steps below run there rather
            // than on the pool thread that runs the task.
            var synchronizationContext = System.Threading.SynchronizationContext.Current;
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        var firmwareUpdateProgessViewModel = new FirmwareUpdateProgressViewModel(Model, FirmwareUpdateProgressLogger, _eventAggregator);
                        // The progress view model is published to the busy indicator before the
                        // firmware is loaded, so progress covers both the load and the flash.
                        _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(firmwareUpdateProgessViewModel);
                        // Relies on a non-null selection, which is the only way CanStartUpdate
                        // became true.
                        var firmware = _firmwareProvider.LoadFirmware(SelectedFirmwareFile.FullName);
                        // Passing this routes the updater's messages to Log; the code after this
                        // call treats its return as the end of the update.
                        _wzsModel.FirmwareUpdater.StartFirmwareUpdate(firmware, this);
                        // On completion, the version fields are re-read from the bootloader and
                        // the button is re-enabled on the UI thread.
                        synchronizationContext.Post(d =>
                        {
                            RefreshVersionInformation();
                            CanStartUpdate = true;
                        }, null);
                    }
                    catch (Exceptions.WaitingForSensorResponseException e)
                    {
                        // If the sensor does not respond, the button is re-enabled and the
                        // localized "WesaIsNotResponding" text is shown as the progress action;
                        // the error is logged from the pool thread.
                        synchronizationContext.Post(d =>
                        {
                            CanStartUpdate = true;
                            FirmwareUpdateProgressLogger.CurrentAction = LocalizableStrings.Messages["WesaIsNotResponding"].ToString();
                        }, null);
                        _logger.LogError(e, e.Message);
                    }
                    catch (Exception e)
                    {
                        synchronizationContext.Post(d =>
                        {
                            CanStartUpdate = true;
                        }, null);
                        _logger.LogError(e, e.Message);
                    }
                });
        }
        /// <summary>
        /// Queries the device over the bootloader link and overwrites all four fields on whichever
        /// thread calls it.
        /// </summary>
        public void RefreshVersionInformation()
        {
            var bootloaderInformation = _wzsModel.BootLoaderCommunicationProvider.GetBootLoaderCommunication().ReadVersionInformation();
            FirmwareVersion = bootloaderInformation.FirmwareVersion;
            BootloaderVersion = bootloaderInformation.BootloaderVersion;
            HardwareVersion = bootloaderInformation.HardwareVersion;
            StateOfSensor = bootloaderInformation.StateOfSensor;
        }

        /// <summary>
        /// With Conditional("DEBUG"), calls to this method are left out of builds without the DEBUG
        /// symbol; errors go only to the console.
        /// </summary>
        [Conditional("DEBUG")]
        public void ReadBootState()
        {
            try
            {
                BootState = _wzsModel.BootLoaderCommunicationProvider.GetBootLoaderCommunication().GetBootState();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Under the same DEBUG-only rule, sends the boot start command with no error handling
        /// here.
        /// </summary>
        [Conditional("DEBUG")]
        public void SendBootStart()
        {
            _wzsModel.BootLoaderCommunicationProvider.GetBootLoaderCommunication().SendBootStart();
        }

        public override void OnEnter()
        {
            RefreshFirmwareInformation();
        }

        /// <summary>
        /// Entry point for IFirmwareUpdateLogger; updater messages become info entries in the
        /// application log.
        /// </summary>
        public void Log(string message)
        {
            _logger.LogInfo(message);
        }

        /// <summary>
        /// Detaches from the event aggregator so a disposed instance no longer reacts to mode
        /// switches.
        /// </summary>
        public override void Dispose()
        {
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetReadOnlyMode);
            ((INotifyPropertyChanged)_wzsModel.Data.Read).PropertyChanged -= FirmwareViewModelPropertyChanged;
        }

        /// <summary>
        /// This page is tied to no analog input channels.
        /// </summary>
        public IEnumerable<byte> GetAssociatedAnalogInputChannels()
        {
            return Enumerable.Empty<byte>();
        }
    }
}
