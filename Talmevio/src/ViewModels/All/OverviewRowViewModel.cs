/*
 * Keeps one overview row for a device or group and turns raw values into display text: brightness
 * as "level (percent%)", and each extra-function status through its Render extension. The Refresh
 * command disables itself, queues a level read and a status read on the communication controller,
 * and reloads the name from the configuration. Whatever writes the results back into this row
 * re-enables Refresh through the brightness and status setters. The item type decides which column
 * set is visible and resets all four extra-function statuses. The constructor creates Refresh
 * first because those setters cast it to DelegateBasedCommand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ExtensionMethods;
using lanleLor.GUI.Controls;
using Extension.DALI.Model;
using Status = lanleLor.GUI.Controls.Status;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Communication;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Operations;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class OverviewRowViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Placeholder shown until a real name is known; IsNameSet treats it like null.
        /// </summary>
        private const string UnsetName = "-";

        #endregion

        #region Fields

        private int _brightnessLevel;
        private ItemType _itemType;
        /// <summary>
        /// Hidden, not Collapsed, for emergency devices, so the non-emergency cells keep their
        /// layout space and the rows stay aligned.
        /// </summary>
        private Visibility _nonEmergencyItemsVisibility;

        // non emergency items
        private AdditionalFunction _additionalFunction;
        private AdditionalFunctionStatus _slave;
        private AdditionalFunctionStatus _staircase;
        private AdditionalFunctionStatus _burnIn;
        private AdditionalFunctionStatus _forceLock;
        private Status _status;
        private LoadingTextViewModel _nameViewModel;

        #endregion

        #region Properties

        public ICommand Refresh { get; }

        public byte Channel { get; }

        /// <summary>
        /// In Emergency mode we have not time for non emergency reading, so hide this
        /// </summary>
        public Visibility NonEmergencyItemsVisibility
        {
            get { return _nonEmergencyItemsVisibility; }
            private set
            {
                _nonEmergencyItemsVisibility = value;
                OnPropertyChanged(() => NonEmergencyItemsVisibility);
            }
        }

        private string _brightnessLevelRendered = String.Empty;
        private string _name = UnsetName;
        private string _slaveRendered = String.Empty;
        private string _staircaseRendered = String.Empty;
        private string _lockRendered = String.Empty;
        private string _burnInRendered = String.Empty;
        /// <summary>
        /// Starts as the placeholder and is replaced only once AdditionalFunction is assigned.
        /// </summary>
        private string _additionalFunctionRendered = UnsetName;
        /// <summary>
        /// Collapsed until Type selects an emergency device, so emergency cells take no space in
        /// ordinary rows.
        /// </summary>
        private Visibility _emergencyItemsVisibility = Visibility.Collapsed;

        public Visibility EmergencyItemsVisibility
        {
            get { return _emergencyItemsVisibility; }
            private set
            {
                _emergencyItemsVisibility = value;
                OnPropertyChanged(() => EmergencyItemsVisibility);
            }
        }

        public ItemType Type
        {
            get { return _itemType; }
            internal set
            {
                // Both branches reset the four statuses to NotSet, so a change of type always
                // clears the previous item's statuses and their rendered text.
                if (value == ItemType.EmergencyDevice)
                {
                    // Emergency item
                    Slave = AdditionalFunctionStatus.NotSet;
                    ForceLock = AdditionalFunctionStatus.NotSet;
                    Staircase = AdditionalFunctionStatus.NotSet;
                    BurnIn = AdditionalFunctionStatus.NotSet;
                }
                else
                {
                    // all the other items
                    Slave = AdditionalFunctionStatus.NotSet;
                    ForceLock = AdditionalFunctionStatus.NotSet;
                    Staircase = AdditionalFunctionStatus.NotSet;
                    BurnIn = AdditionalFunctionStatus.NotSet;
                }

                // The two visibilities always take opposite states; an emergency device shows only
                // the emergency cells.
                NonEmergencyItemsVisibility = value != ItemType.EmergencyDevice ? Visibility.Visible : Visibility.Hidden;
                EmergencyItemsVisibility = value == ItemType.EmergencyDevice ? Visibility.Visible : Visibility.Collapsed;

                _itemType = value;
                OnPropertyChanged(() => Type);
            }
        }

        public int Number { get; }

        public int DisplayedNumber { get; }

        /// <summary>
        /// False for null or "-", so a row whose name was never loaded counts as unnamed.
        /// </summary>
        public bool IsNameSet => _name != null && _name != UnsetName;

        public LoadingTextViewModel NameViewModel
        {
            get { return _nameViewModel; }
            internal set
            {
                _nameViewModel = value; 
                OnPropertyChanged(() => NameViewModel);
            }
        }

        /// <summary>
        /// Human readable name of the item
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                _name = value;
                // Also pushes the text into NameViewModel, so the name must not be set before
                // NameViewModel is assigned in the constructor, or this line throws.
                NameViewModel.Text = value;
                OnPropertyChanged(()=>Name);
            }
        }

        public int BrightnessLevel
        {
            get { return _brightnessLevel; }
            internal set
            {
                _brightnessLevel = value;
                OnPropertyChanged(() => BrightnessLevel);
            }
        }

        public string BrightnessLevelRendered
        {
            get { return _brightnessLevelRendered; }
            // Any new brightness text means a reading arrived, so Refresh is enabled again here
            // after it disabled itself.
            private set
            {
                _brightnessLevelRendered = value;
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => BrightnessLevelRendered);
            }
        }

        public AdditionalFunctionStatus Slave
        {
            get { return _slave; }
            internal set
            {
                _slave = value;
                // The rendered text is updated before the raw value's change notification, so
                // bindings to either one see matching values.
                SlaveRendered = AdditionalFunctionStatusExtensionMethods.Render(value);
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => Slave);
            }
        }

        public string SlaveRendered
        {
            get { return _slaveRendered; }
            private set
            {
                _slaveRendered = value;
                OnPropertyChanged(() => SlaveRendered);
            }
        }

        public AdditionalFunctionStatus Staircase
        {
            get { return _staircase; }
            internal set
            {
                _staircase = value;
                StaircaseRendered = AdditionalFunctionStatusExtensionMethods.Render(value);
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => Staircase);
            }
        }

        public string StaircaseRendered
        {
            get { return _staircaseRendered; }
            private set
            {
                _staircaseRendered = value;
                OnPropertyChanged(() => StaircaseRendered);
            }
        }

        public AdditionalFunctionStatus BurnIn
        {
            get { return _burnIn; }
            internal set
            {
                _burnIn = value;
                BurnInRendered = AdditionalFunctionStatusExtensionMethods.Render(value);
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => BurnIn);
            }
        }

        public string BurnInRendered
        {
            get { return _burnInRendered; }
            private set
            {
                _burnInRendered = value;
                OnPropertyChanged(() => BurnInRendered);
            }
        }

        public AdditionalFunctionStatus ForceLock
        {
            get { return _forceLock; }
            internal set
            {
                _forceLock = value;
                ForceLockRendered = AdditionalFunctionStatusExtensionMethods.Render(value);
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => ForceLock);
            }
        }

        public string ForceLockRendered
        {
            get { return _lockRendered; }
            private set
            {
                _lockRendered = value;
                OnPropertyChanged(() => ForceLockRendered);
            }
        }

        public AdditionalFunction AdditionalFunction
        {
            get { return _additionalFunction; }
            internal set
            {
                _additionalFunction = value;
                // Looks up a localized text by the enum member's name; when the lookup yields null
                // the bare name is shown instead, for example "X" for a member X with no entry.
                var localizedText = LocalizableStrings.Messages[value.ToString()];
                AdditionalFunctionRendered = localizedText?.ToString() ?? value.ToString();
                OnPropertyChanged(() => AdditionalFunction);
            }
        }

        public string AdditionalFunctionRendered
        {
            get { return _additionalFunctionRendered; }
            private set
            {
                _additionalFunctionRendered = value;
                OnPropertyChanged(() => AdditionalFunctionRendered);
            }
        }

        public Status Status
        {
            get { return _status; }
            internal set
            {
                _status = value;
                OnPropertyChanged(() => Status);
            }
        }

        #endregion

        #region Constructor

        public OverviewRowViewModel(
            byte channel,
            ItemType itemType,
            int number,
            ICommunicationControllerService communicationControllerService,
            IConfigurationProvider configurationProvider,
            LightDeviceDescription lightDeviceDescription)
        {
            // While a refresh is pending the command stays disabled; only the brightness and
            // status setters turn it back on, and setting the name does not.
            Refresh = new DelegateBasedCommand(() =>
            {
                ((DelegateBasedCommand)Refresh).CanExecuteFlag = false;

                var generator = new PropertiesGenerator(lightDeviceDescription);
                var type = GroupOrDevice.Device;
                // Groups and single devices are addressed differently on the bus, so the request
                // type follows the item type.
                if (Type.IsGroup())
                {
                    type = GroupOrDevice.Group;
                }

                // The level generator takes number then channel, while the status generator takes
                // channel then number, so the argument orders differ on purpose between the two
                // calls.
                communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(
                    new OperationRequest(generator.CreateReadLevelOperation((byte) Number, Channel, type)));
                communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(
                    new OperationRequest(generator.CreateReadStatus(Channel, (byte) Number, type)));

                // The name comes from the local configuration at once rather than from the bus,
                // and a null result keeps the current name.
                var name = configurationProvider.GetNameOfItem(Channel, (byte) Number, type, false);
                if (name != null)
                {
                    Name = name;
                }
            });
            // Type must be set after Refresh exists because its setter cascades into the status
            // setters, which cast Refresh.
            Channel = channel;
            Type = itemType;
            Number = number;
            // Number is zero based for bus addressing; the display is one based, so item 0 shows
            // as 1.
            DisplayedNumber = number + 1;
            // Gives the row initial text "0 (0%)" and enables Refresh.
            SetBrightness(0);
            BurnIn = AdditionalFunctionStatus.NotSet;
            NameViewModel = new LoadingTextViewModel();
        }

        #endregion

        #region Other functions

        public void SetBrightness(int value)
        {
            BrightnessLevel = value;
            // Scales the 0 to 255 level to a percentage, for example 128 gives 100 * 128 / 255 =
            // 50.2, rounded to 50, shown as "128 (50%)".
            var percentage = (int)Math.Round(100 * value / 255d);
            BrightnessLevelRendered = $"{value} ({percentage}%)";
        }
        #endregion
    }
}
