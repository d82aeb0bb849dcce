/*
 * Shows and controls the staircase and slave additional functions of the selected device or group
 * on one DALI output channel. ProcessStatus turns a status reading plus the item's configuration
 * into two display strings and enables at most one set of controls. Changing SelectedItem clears
 * both strings and disables both sets until the next status arrives. The four commands send
 * ToggleAdditionalFunction for the selected item with an on or off flag. While
 * SwitchToReadWriteEvent carries true, the view model and all four commands are disabled.
 */
using Extension.DALI.Model.Configuration;
using Extension.DALI.Model;
using Extension.DALI;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Status = Extension.DALI.Model.Status;

namespace Extension.Dgsx.ViewModels.PureViewModels
{
    public class AdditionalFunctionViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by ProcessStatus and the SelectedItem setter. At most one of this and the
        /// staircase flag is true at a time.
        /// </summary>
        private bool _slaveControlsEnabled;
        private bool _staircaseControlsEnabled;
        private string _staircaseFunctionMode;
        private string _slaveFunctionMode;
        private DeviceDetailItem _selectedItem;
        private IDaliDevice _daliDevice;
        private readonly IDispatcherService _dispatcherService;

        public ICommand ActivateStaircase { get; }
        public ICommand DeactivateStaircase { get; }
        public ICommand ActivateSlave { get; }
        public ICommand DeactivateSlave { get; }
        public byte Channel { get; private set; }

        public DeviceDetailItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Resetting here keeps the previous item's status from showing against the new
                // item. The setter raises no change notification for SelectedItem itself, only for
                // the four properties it clears.
                _selectedItem = value;
                this.StaircaseFunctionMode = null;
                this.SlaveFunctionMode = null;
                StaircaseControlsEnabled = false;
                SlaveControlsEnabled = false;
            }

        }
        public bool SlaveControlsEnabled
        {
            get { return _slaveControlsEnabled; }
            private set { _slaveControlsEnabled = value; OnPropertyChanged(nameof(SlaveControlsEnabled)); }
        }

        public bool StaircaseControlsEnabled
        {
            get { return _staircaseControlsEnabled; }
            private set { _staircaseControlsEnabled = value; OnPropertyChanged(nameof(StaircaseControlsEnabled)); }
        }

        public string StaircaseFunctionMode
        {
            get { return _staircaseFunctionMode; }
            private set { _staircaseFunctionMode = value; OnPropertyChanged(nameof(StaircaseFunctionMode)); }
        }

        public string SlaveFunctionMode
        {
            get { return _slaveFunctionMode; }
            private set { _slaveFunctionMode = value; OnPropertyChanged(nameof(SlaveFunctionMode)); }
        }
        public AdditionalFunctionViewModel(byte channel, IDaliDevice daliDevice, IEventAggregator eventAggregator, IDispatcherService dispatcherService)
        {
            _daliDevice = daliDevice;
            _dispatcherService = dispatcherService;
            this.Channel = channel;
            this.ActivateStaircase = new DelegateBasedCommand(this.ActivateStaircaseLogic);
            this.DeactivateStaircase = new DelegateBasedCommand(this.DeactivateStaircaseLogic);
            this.ActivateSlave = new DelegateBasedCommand(this.ActivateSlaveLogic);
            this.DeactivateSlave = new DelegateBasedCommand(this.DeactivateSlaveLogic);

            // A true payload disables everything and false re-enables it. IsEnabled is set on
            // whichever thread publishes the event, while the command flags are changed through
            // the dispatcher at Normal priority.
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                IsEnabled = !b;
                _dispatcherService.Invoke(() =>
                {
                    ((DelegateBasedCommand)ActivateStaircase).CanExecuteFlag = !b;
                    ((DelegateBasedCommand)DeactivateStaircase).CanExecuteFlag = !b;
                    ((DelegateBasedCommand)ActivateSlave).CanExecuteFlag = !b;
                    ((DelegateBasedCommand)DeactivateSlave).CanExecuteFlag = !b;
                }, DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// Picks the case from the configured function, not from the status. For example, with
        /// AdditionalFunction.Staircase the staircase text is the rendered live status, the slave
        /// text is NotAvailable, and only the staircase controls are enabled. Any value other than
        /// Staircase or Slave shows NotAvailable for both and disables both.
        /// </summary>
        internal void ProcessStatus(Status status, ConfigurationBase itemConfiguration)
        {
            if (itemConfiguration.AdditionalFunction == AdditionalFunction.Staircase)
            {
                StaircaseFunctionMode = status.AdditionalFunctionStatus.Render();
                SlaveFunctionMode = AdditionalFunctionStatus.NotAvailable.Render();
                StaircaseControlsEnabled = true;
                SlaveControlsEnabled = false;
            }
            else if (itemConfiguration.AdditionalFunction == AdditionalFunction.Slave)
            {
                StaircaseFunctionMode = AdditionalFunctionStatus.NotAvailable.Render();
                SlaveFunctionMode = status.AdditionalFunctionStatus.Render();
                StaircaseControlsEnabled = false;
                SlaveControlsEnabled = true;
            }
            else
            {
                StaircaseFunctionMode = AdditionalFunctionStatus.NotAvailable.Render();
                SlaveFunctionMode = AdditionalFunctionStatus.NotAvailable.Render();
                StaircaseControlsEnabled = false;
                SlaveControlsEnabled = false;
            }
        }

        /// <summary>
        /// Commands can fire before any item is selected. A null selection sends nothing.
        /// </summary>
        private void ActivateStaircaseLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            // Groups are addressed as Group. Every other item type, such as Device or
            // SpecialDevice, is addressed as Device. Only the final true or false separates
            // activation from deactivation.
            _daliDevice.ToggleAdditionalFunction(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, true);
        }
        private void DeactivateStaircaseLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            _daliDevice.ToggleAdditionalFunction(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, false);
        }
        private void ActivateSlaveLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            // Sends exactly the same call as ActivateStaircaseLogic. The call carries no function
            // kind, only the activate flag.
            _daliDevice.ToggleAdditionalFunction(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, true);
        }
        private void DeactivateSlaveLogic()
        {
            if (SelectedItem == null)
            {
                return;
            }
            _daliDevice.ToggleAdditionalFunction(Channel, SelectedItem.Number, SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device, false);
        }
    }
}
