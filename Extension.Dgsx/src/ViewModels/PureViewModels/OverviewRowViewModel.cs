/*
 * Holds what one overview row shows for a device or group: its number, name, brightness, status
 * and additional-function states, each as a change-notifying property with a localised text form.
 * Setting a raw value through its setter rewrites the matching rendered string. Changing Type
 * resets the function states and switches which emergency or non-emergency columns are visible.
 * The Refresh command asks the device to re-read the device or group at once, reads the name again
 * and stays disabled until a new brightness, burn-in or lock value arrives.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dgsx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

using Status = Extension.DALI.Model.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class OverviewRowViewModel : ViewModelBase
    {
        /// <summary>
        /// Each rendered string is rewritten by the setter of its raw value, and the constructor
        /// runs those setters once.
        /// </summary>
        private string       _brightnessLevelRendered = string.Empty;
        /// <summary>
        /// A dash is the no-name placeholder, and IsNameSet treats it like null.
        /// </summary>
        private string       _name                    = "-";
        private int          _brightnessLevel         = 0                  ;
        private string       _lockRendered            = string.Empty       ;
        private string       _burnInRendered          = string.Empty       ;
        private string       _additionalFunctionRendered = "-";
        private ItemType     _itemType;
        private Visibility   _emergencyItemsVisibility = Visibility.Collapsed;
        private Visibility   _nonEmergencyItemsVisibility;
        private AdditionalFunction _additionalFunction;
        private AdditionalFunctionStatus _burnIn;
        private AdditionalFunctionStatus _forceLock;
        private AdditionalFunctionStatus _additionalFunctionStatus;
        private Status _status;
        private LoadingTextViewModel _nameViewModel;

        #region public Properties

        /// <summary>
        /// Created in the constructor as a DelegateBasedCommand; several setters cast it back to
        /// that type to re-enable it.
        /// </summary>
        public ICommand Refresh { get; }
        public byte Channel { get; }

        public Visibility NonEmergencyItemsVisibility
        {
            get { return _nonEmergencyItemsVisibility; }
            private set
            {
                _nonEmergencyItemsVisibility = value;
                OnPropertyChanged(() => NonEmergencyItemsVisibility);
            }
        }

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
                // Switching the item type resets all three function states to Unknown so states
                // from the previous type are not shown; each assignment also re-renders its text.
                AdditionalFunctionStatus = AdditionalFunctionStatus.Unknown;
                ForceLock                = AdditionalFunctionStatus.Unknown;
                BurnIn                   = AdditionalFunctionStatus.Unknown;

                // On emergency ballast rows, Hidden keeps the layout space of the non-emergency
                // cells, while emergency cells are Collapsed on other rows and take no space.
                NonEmergencyItemsVisibility = value != ItemType.EmergencyLightingBallast ? Visibility.Visible : Visibility.Hidden;
                EmergencyItemsVisibility    = value == ItemType.EmergencyLightingBallast ? Visibility.Visible : Visibility.Collapsed;
                _itemType = value;
                OnPropertyChanged(() => Type);
            }
        }

        public int Number { get; }
        public int DisplayedNumber { get; }

        /// <summary>
        /// False both for null and for the initial dash placeholder.
        /// </summary>
        public bool IsNameSet => _name != null && _name != "-";

        public LoadingTextViewModel NameViewModel
        {
            get { return _nameViewModel; }
            internal set
            {
                _nameViewModel = value;
                OnPropertyChanged(() => NameViewModel);
            }
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                _name = value;
                // NameViewModel must already be assigned before Name is set; the constructor
                // assigns it last.
                NameViewModel.Text = value;
                OnPropertyChanged(() => Name);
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
            private set
            {
                _brightnessLevelRendered = value;
                ((DelegateBasedCommand) Refresh).CanExecuteFlag = true;
                OnPropertyChanged(() => BrightnessLevelRendered);
            }
        }

        public AdditionalFunctionStatus AdditionalFunctionStatus
        {
            get { return _additionalFunctionStatus; }
            set
            {
                _additionalFunctionStatus = value;
                OnPropertyChanged(() => AdditionalFunctionStatus);
                // Function and status share one rendered string, so a change to either re-renders
                // it.
                RenderAdditionalFunction();
            }
        }

        public AdditionalFunctionStatus BurnIn
        {
            get { return _burnIn; }
            internal set
            {
                _burnIn         = value;
                // Setting BurnIn or ForceLock also re-enables Refresh, as brightness does.
                BurnInRendered  = value.Render();
                ((DelegateBasedCommand) Refresh).CanExecuteFlag = true;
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
                ForceLockRendered = value.Render();
                ((DelegateBasedCommand) Refresh).CanExecuteFlag = true;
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
                OnPropertyChanged(() => AdditionalFunction);
                RenderAdditionalFunction();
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


        private void RenderAdditionalFunction()
        {
            // Looks up the function's localised text by its enum name; when there is none, the
            // enum name itself is used below.
            string functionRendered = LocalizableStrings.Messages[_additionalFunction.ToString()]?.ToString();
            object additionalFunctionStatusRendered = string.Empty;
            // The status suffix appears only when both function and status are known and the
            // status is not Deactivated.
            if (_additionalFunction != AdditionalFunction.Unknown
                && _additionalFunctionStatus != AdditionalFunctionStatus.Unknown
                && _additionalFunctionStatus != AdditionalFunctionStatus.Deactivated)
            {
                // Falls back to the enum name when the status has no localised message.
                additionalFunctionStatusRendered = " - " + (LocalizableStrings.Messages[_additionalFunctionStatus.ToString()] ?? _additionalFunctionStatus.ToString());
            }

            // For example, a known function with status Deactivated yields only the function text,
            // while any other known status yields the function text, " - " and the status text.
            AdditionalFunctionRendered = string.Format("{0}{1}", functionRendered ?? _additionalFunction.ToString(), additionalFunctionStatusRendered);
        }

        public OverviewRowViewModel(byte channel, ItemType itemType, int number, IDgsxDevice daliDevice)
        {
            // Refresh is assigned before any property because the Type, BurnIn and brightness
            // setters below cast it to set CanExecuteFlag.
            Refresh = new DelegateBasedCommand(() => {
                                                          ((DelegateBasedCommand) Refresh).CanExecuteFlag = false;
                                                          // Groups and devices are refreshed through different
                                                          // calls; Type.IsGroup chooses which, and Number is
                                                          // passed as a byte.
                                                          GroupOrDevice groupOrDev = GroupOrDevice.Device;
                                                          if (Type.IsGroup())
                                                          {
                                                              groupOrDev = GroupOrDevice.Group;
                                                          }
                                                          
                                                          if (groupOrDev == GroupOrDevice.Device)
                                                          {
                                                              daliDevice.ImmediatelyRefreshDeviceProperties(Channel, (byte)Number);
                                                          }
                                                          else
                                                          {
                                                              daliDevice.ImmediatelyRefreshGroupProperties(Channel, (byte)Number);
                                                          }
                                                          // The name is read again after the refresh and
                                                          // replaces the current one only when the device
                                                          // returns a non-null value.
                                                          string newName = daliDevice.GetName(Channel, (byte) Number, groupOrDev, false, true);
                                                          if (newName != null)
                                                          {
                                                              Name = newName;
                                                          }
                                                      });
            Channel = channel;
            Type   = itemType;
            Number = number;
            // Number is zero-based and the shown number one-based, so number 0 is displayed as 1.
            DisplayedNumber = number + 1;
            // Sets BrightnessLevel to 0 and its text to "0 (0%)".
            SetBrightness(0);
            BurnIn = AdditionalFunctionStatus.Unknown;
            NameViewModel = new LoadingTextViewModel();
        }

        /// <summary>Sets the brightness.
        /// Since the BrightnessLevel prop is also used for setting the value in the middle of a process e.g. dimming in a channel, this method exists
        /// to let us have an additional method used to set the feedback values fom the devices.
        /// In addition to setting the value, it also calculates the percentage to calculate the rendered display.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetBrightness(int value)
        {
            BrightnessLevel = value;

            // Scales the 0–255 level to a rounded percentage: 128 gives 100*128/255 = 50.2, shown
            // as "128 (50%)", and 255 gives 100%.
            int percent = (int) Math.Round(100 * value / 255d);
            BrightnessLevelRendered = $"{value} ({percent}%)";
        }
    }
}
