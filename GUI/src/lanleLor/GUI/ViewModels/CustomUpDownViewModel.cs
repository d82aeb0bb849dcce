/*
 * Spin box with a unit and Write/Reset buttons, as the editable outputs show it. A value the user
 * steps to or types is kept as modified (IsValueModified) until it is written or reset. Write hands
 * the value to WriteAction; when DisableRefreshingUntilResetValue is set, values read from the
 * device then leave the box alone until Reset, which hands over to ResetAction. Typed text is read
 * on Confirm, and also as soon as it arrives when ConfirmValueWhenFocusIsLost is set (the box gives
 * its text on losing focus).
 */
using System;
using System.Windows;
using lanleLor.Base;

namespace lanleLor.GUI.ViewModels
{
    public abstract class CustomUpDownViewModel<T> : UpDownViewModelBase<T> where T : struct
    {
        #region Fields

        private string _unit;
        private bool _isValueModified;
        private bool _writeAlwaysEnabled;
        private bool _showingValue;
        private Visibility _resetButtonVisibility = Visibility.Visible;
        private Visibility _writeButtonVisibility = Visibility.Visible;

        #endregion

        #region Constructors

        protected CustomUpDownViewModel(T step) : base(step)
        {
            Write = new DelegateBasedCommand(WriteValue);
            Reset = new DelegateBasedCommand(ResetValue);
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(Text) && ConfirmValueWhenFocusIsLost && !_showingValue)
                    ConfirmValue();
            };
            Initialize();
            UpdateWriteEnabled();
        }

        #endregion

        #region Properties

        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                OnPropertyChanged(nameof(Unit));
                ShowValue(Value);
            }
        }

        public bool IsValueModified
        {
            get => _isValueModified;
            private set
            {
                _isValueModified = value;
                OnPropertyChanged(nameof(IsValueModified));
                UpdateWriteEnabled();
            }
        }

        public bool WriteAlwaysEnabled
        {
            get => _writeAlwaysEnabled;
            set
            {
                _writeAlwaysEnabled = value;
                UpdateWriteEnabled();
            }
        }

        public bool DisableRefreshingUntilResetValue { get; set; } = true;

        public bool ConfirmValueWhenFocusIsLost { get; set; }

        /// <summary>
        /// True after a write while DisableRefreshingUntilResetValue holds, until Reset.
        /// </summary>
        public bool IsRefreshingDisabled { get; private set; }

        public Visibility ResetButtonVisibility
        {
            get => _resetButtonVisibility;
            set
            {
                _resetButtonVisibility = value;
                OnPropertyChanged(nameof(ResetButtonVisibility));
            }
        }

        public Visibility WriteButtonVisibility
        {
            get => _writeButtonVisibility;
            set
            {
                _writeButtonVisibility = value;
                OnPropertyChanged(nameof(WriteButtonVisibility));
            }
        }

        public override bool IsEnabled
        {
            get => base.IsEnabled;
            set
            {
                base.IsEnabled = value;
                UpdateWriteEnabled();
                if (Reset != null)
                    Reset.CanExecuteFlag = value;
            }
        }

        public DelegateBasedCommand Write { get; }

        public DelegateBasedCommand Reset { get; }

        public Action<T> WriteAction { get; set; }

        public Action ResetAction { get; set; }

        #endregion

        #region Methods

        protected abstract bool TryParse(string text, out T value);

        protected override string Format(T value)
        {
            return string.IsNullOrEmpty(Unit) ? value.ToString() : $"{value} {Unit}";
        }

        protected override void Initialize()
        {
            ShowValue(Value);
        }

        protected override bool IsCurrentValueChanged()
        {
            return !Equals(Value, InternalValue);
        }

        protected override void IncrementValue()
        {
            InternalValue = Add(InternalValue, Step);
            IsValueModified = true;
        }

        protected override void DecrementValue()
        {
            InternalValue = Subtract(InternalValue, Step);
            IsValueModified = true;
        }

        protected override void ConfirmValue()
        {
            var text = Text ?? string.Empty;
            if (!string.IsNullOrEmpty(Unit))
                text = text.Replace(Unit, string.Empty);

            if (TryParse(text.Trim(), out var value))
            {
                _showingValue = true;
                Value = OnValueChanged(value);
                _showingValue = false;
                IsValueModified = true;
            }
            else
            {
                ShowValue(Value);
            }
        }

        protected abstract T Add(T value, T step);

        protected abstract T Subtract(T value, T step);

        /// <summary>
        /// A value set from outside (a device value, a default) is shown as it is, without the
        /// range check that applies to what the user enters.
        /// </summary>
        protected override void OnValueSet()
        {
            ShowValue(Value);
        }

        /// <summary>
        /// Takes a value read from the device unless a written value holds the box.
        /// </summary>
        public void Refresh(T value)
        {
            if (IsRefreshingDisabled)
                return;
            Value = value;
        }

        private void ShowValue(T value)
        {
            _showingValue = true;
            InternalValue = value;
            Text = Format(value);
            _showingValue = false;
        }

        private void WriteValue()
        {
            WriteAction?.Invoke(Value);
            IsValueModified = false;
            IsRefreshingDisabled = DisableRefreshingUntilResetValue;
        }

        private void ResetValue()
        {
            ResetAction?.Invoke();
            IsValueModified = false;
            IsRefreshingDisabled = false;
        }

        private void UpdateWriteEnabled()
        {
            if (Write != null)
                Write.CanExecuteFlag = IsEnabled && (WriteAlwaysEnabled || IsValueModified);
        }

        #endregion
    }
}
