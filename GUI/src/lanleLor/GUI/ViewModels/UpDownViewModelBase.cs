/*
 * Model of a spin box. Value is the confirmed value, InternalValue the one the up/down steps move,
 * and Text what the box shows (Format of the value). The Increment and Decrement commands step
 * InternalValue and, when it differs from Value, take it over through OnValueChanged, which keeps
 * the value within Minimum..Maximum and shows it. The Confirm command takes the typed text (the
 * box hands it over with Enter, its binding only on losing focus) and reads it (ConfirmValue).
 */
using System.Collections.Generic;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace lanleLor.GUI.ViewModels
{
    public abstract class UpDownViewModelBase<T> : ViewModelBase where T : struct
    {
        #region Fields

        private T _value;
        private T _minimum;
        private T _maximum;
        private string _text;

        #endregion

        #region Constructors

        protected UpDownViewModelBase() : this(default(T))
        {
        }

        protected UpDownViewModelBase(T step)
        {
            Step = step;
            Increment = new DelegateBasedCommand(() => Spin(IncrementValue));
            Decrement = new DelegateBasedCommand(() => Spin(DecrementValue));
            Confirm = new DelegateBasedCommand<string>(ConfirmText);
        }

        #endregion

        #region Properties

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
                OnValueSet();
            }
        }

        public T InternalValue { get; protected set; }

        public T Step { get; protected set; }

        public T Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                OnPropertyChanged(nameof(Minimum));
            }
        }

        public T Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                OnPropertyChanged(nameof(Maximum));
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public ICommand Increment { get; }

        public ICommand Decrement { get; }

        public ICommand Confirm { get; }

        #endregion

        #region Methods

        protected abstract string Format(T value);

        protected abstract void Initialize();

        protected abstract void IncrementValue();

        protected abstract void DecrementValue();

        protected abstract bool IsCurrentValueChanged();

        protected abstract void ConfirmValue();

        /// <summary>
        /// Runs after Value was set from outside or by a step; the base does nothing more.
        /// </summary>
        protected virtual void OnValueSet()
        {
        }

        /// <summary>
        /// Keeps the value within Minimum..Maximum, makes it the stepping start and shows it.
        /// </summary>
        protected T OnValueChanged(T value)
        {
            var result = Clamp(value);
            InternalValue = result;
            Text = Format(result);
            return result;
        }

        protected T Clamp(T value)
        {
            var comparer = Comparer<T>.Default;
            if (comparer.Compare(value, Minimum) < 0)
                return Minimum;
            if (comparer.Compare(value, Maximum) > 0)
                return Maximum;
            return value;
        }

        private void ConfirmText(string text)
        {
            if (text != null)
                Text = text;
            ConfirmValue();
        }

        private void Spin(System.Action step)
        {
            step();
            InternalValue = Clamp(InternalValue);
            if (IsCurrentValueChanged())
            {
                Value = OnValueChanged(InternalValue);
            }
        }

        #endregion
    }
}
