/*
 * Models the offset setting of one group on a light-controller tab. Offsets are index values from
 * 0 to 10, shown as labels from -100% to 100% in 20% steps. The write command sends the selected
 * index to the device, and the switch command toggles activation based on Status. Values read from
 * the device arrive through SetSlaveOffset, and editing is enabled only in configuration mode for
 * an offset that is already configured.
 */
namespace lanleLor.Talmevio.ViewModels.LightController
{
    using System.Linq.Expressions;
    using System.Windows.Input;
    using lanleLor.Base;
    using lanleLor.Base.ViewModels;
    using lanleLor.Talmevio.Communication;
    using System.Collections.Generic;

    public class OffsetViewModel : ViewModelBase
    {
        private readonly byte _group;
        private readonly DaliCommandsManager _commandsManager;
        private string _actualValue;
        private int _status;
        private bool _isConfigured;
        private int _selectedOffsetValue;

        /// <summary>
        /// The keys are the values sent to the device, and the labels are for display. Key 5 is
        /// "0%" and each step adds 20%, so key 7 shows "40%" and key 2 shows "-60%".
        /// </summary>
        public IDictionary<int, string> OffsetValues { get; } =
            new Dictionary<int, string>
                {
                    { 0, "-100%" },
                    { 1, "-80%" },
                    { 2, "-60%" },
                    { 3, "-40%" },
                    { 4, "-20%" },
                    { 5, "0%" },
                    { 6, "20%" },
                    { 7, "40%" },
                    { 8, "60%" },
                    { 9, "80%" },
                    { 10, "100%" }
                };

        public OffsetViewModel(byte group, DaliCommandsManager commandsManager)
        {
            this._group = group;
            this._commandsManager = commandsManager;
            this.IsEnabled = false;
            // Editing starts disabled, with the neutral index 5, which is "0%".
            this.SelectedOffsetValue = 5;
            this._isConfigured = false;

            this.WriteOffsetCommand = new DelegateBasedCommand(
                                          () =>
                                              {
                                                  // The selected index is sent as a byte, not the
                                                  // percentage, so index 8 goes out as 8 and means
                                                  // "60%".
                                                  this._commandsManager.SetControlSlaveOffset(
                                                      this._group,
                                                      (byte)this.SelectedOffsetValue);
                                              });

            this.SwitchOffsetCommand = new DelegateBasedCommand(
                                           () =>
                                               {
                                                   // The switch sends the opposite of the current
                                                   // Status: Status 0 sends 1, and any other Status
                                                   // sends 0.
                                                   this._commandsManager.ControlSlaveOffsetActivate(
                                                       group,
                                                       this.Status == 0 ? (byte)1 : (byte)0);
                                               });
        }

        public ICommand WriteOffsetCommand { get; }

        public ICommand SwitchOffsetCommand { get; }

        public int SelectedOffsetValue
        {
            get => this._selectedOffsetValue;

            set
            {
                if (this._selectedOffsetValue == value)
                {
                    return;
                }

                this._selectedOffsetValue = value;
                this.OnPropertyChanged(() => this.SelectedOffsetValue);
            }
        }

        public string ActualValue
        {
            get => this._actualValue;

            set
            {
                if (this._actualValue == value)
                {
                    return;
                }

                this._actualValue = value;
                this.OnPropertyChanged(() => this.ActualValue);
            }
        }

        public int Status
        {
            get => this._status;

            set
            {
                if (this._status == value)
                {
                    return;
                }

                this._status = value;
                this.OnPropertyChanged(() => this.Status);
            }
        }

        public bool IsConfigured
        {
            get => this._isConfigured;

            set
            {
                if (this._isConfigured == value)
                {
                    return;
                }

                this._isConfigured = value;
                this.OnPropertyChanged(() => this.IsConfigured);
            }
        }

        public void SetSlaveOffset(bool isConfigured, int offset, int isActive)
        {
            this.IsConfigured = isConfigured;
            // An offset that is not a key, such as 11 or -1, shows an empty string instead of
            // throwing.
            this.ActualValue = this.OffsetValues.ContainsKey(offset) ? this.OffsetValues[offset] : string.Empty;
            this.Status = isActive;
        }

        public void SetConfigurationMode(bool e)
        {
            // Editing needs both configuration mode and a configured offset. For example,
            // configuration mode on a group that is not configured leaves the offset disabled.
            this.IsEnabled = e && this._isConfigured;
        }
    }
}
