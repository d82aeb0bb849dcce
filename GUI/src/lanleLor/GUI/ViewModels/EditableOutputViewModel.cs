/*
 * An editable output built from EditableOutputParams: a spin box (ValueViewModel) limited to the
 * range, showing the unit, starting at the default value, whose Write and Reset buttons call the
 * params' WriteValue and ResetValue. SetValue converts a device value to T and shows it, unless a
 * written value holds the box (see CustomUpDownViewModel).
 */
using System;
using System.Globalization;

namespace lanleLor.GUI.ViewModels
{
    public abstract class EditableOutputViewModel<T, TValueViewModel> : ValueViewModelBase
        where T : struct
        where TValueViewModel : CustomUpDownViewModel<T>, new()
    {
        protected EditableOutputViewModel(EditableOutputParams<T> parameters)
        {
            Parameters = parameters;
            ValueViewModel = new TValueViewModel();
            if (parameters.Range != null)
            {
                ValueViewModel.Minimum = parameters.Range.Min;
                ValueViewModel.Maximum = parameters.Range.Max;
            }
            ValueViewModel.Unit = parameters.Unit;
            ValueViewModel.Value = parameters.DefaultValue;
            ValueViewModel.WriteAction = parameters.WriteValue;
            ValueViewModel.ResetAction = parameters.ResetValue;
            ValueViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(ValueViewModel.Value))
                    OnPropertyChanged(nameof(Value));
            };
            Caption = parameters.Caption;
            IsEnabled = ValueViewModel.IsEnabled;
        }

        public EditableOutputParams<T> Parameters { get; }

        public TValueViewModel ValueViewModel { get; }

        public string Unit => Parameters.Unit;

        public Refreshtype RefreshType => Parameters.RefreshType;

        public T Value
        {
            get => ValueViewModel.Value;
            set => ValueViewModel.Value = value;
        }

        public override bool IsEnabled
        {
            get => base.IsEnabled;
            set
            {
                base.IsEnabled = value;
                if (ValueViewModel != null)
                    ValueViewModel.IsEnabled = value;
            }
        }

        public override void SetValue(object value)
        {
            if (value == null)
                return;
            ValueViewModel.Refresh((T) Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
        }
    }
}
