/*
 * Holds a float CurrentValue and an int NewValue and keeps a display string for each, made by
 * rounding to a whole number, formatting with the invariant culture and appending Unit. A value
 * change refreshes only its own string, through HandlePropertyChangedCallback. A Unit change
 * rebuilds both strings. Step, Min, Max and Command are plain bindable properties here, because
 * their change callbacks do nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    ///     Interaction logic for ValueWithSliderAndNumericUpDownControl.xaml
    /// </summary>
    public partial class ValueWithSliderAndNumericUpDownControl : UserControl
    {
        /// <summary>
        ///     Slider step
        /// </summary>
        public static readonly DependencyProperty StepProperty =
            DependencyProperty.Register(
                "Step",
                typeof(float),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(1.0f, StepPropertyChangedCallback));

        /// <summary>
        ///     Unit Message
        /// </summary>
        public static readonly DependencyProperty UnitProperty =
            DependencyProperty.Register(
                "Unit",
                typeof(string),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(string.Empty, HandleUnitPropertyChangedCallback));

        /// <summary>
        ///     Max Property
        /// </summary>
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register(
                "Max",
                typeof(int),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(0, MinMaxPropertyChangedCallback));

        /// <summary>
        /// Min defaults to 0, the same as Max.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register(
                "Min",
                typeof(int),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(0, MinMaxPropertyChangedCallback));

        /// <summary>
        ///     CurrentValueProperty Property
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register(
                "CurrentValue",
                typeof(float),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(0.0f, CurrentValuePropertyChangedCallback));

        /// <summary>
        /// Filled only by the callbacks; it stays empty until CurrentValue or Unit changes, because
        /// the default CurrentValue raises no callback.
        /// </summary>
        public static readonly DependencyProperty CurrentValueForDisplayProperty =
            DependencyProperty.Register(
                "CurrentValueForDisplay",
                typeof(string),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     NewValueProperty Property
        /// </summary>
        public static readonly DependencyProperty NewValueProperty =
            DependencyProperty.Register(
                "NewValue",
                typeof(int),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(0, NewValuePropertyChangedCallback));


        /// <summary>
        /// Registered as "NewValueForDisplay"; the constructor replaces its "0" default.
        /// </summary>
        public static readonly DependencyProperty NewValuePropertyForDisplay =
           DependencyProperty.Register(
               "NewValueForDisplay",
               typeof(string),
               typeof(ValueWithSliderAndNumericUpDownControl),
               new PropertyMetadata("0"));

        /// <summary>
        ///     Gets or sets Command.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                "Command",
                typeof(ICommand),
                typeof(ValueWithSliderAndNumericUpDownControl),
                new PropertyMetadata(null));

        public ValueWithSliderAndNumericUpDownControl()
        {
            InitializeComponent();
            // The default NewValue raises no change callback, so its text is built here once, with
            // whatever Unit holds at this point; CurrentValueForDisplay gets no such starting
            // value.
            NewValueForDisplay = this.NewValue.ToString(CultureInfo.InvariantCulture) + Unit;
        }

        /// <summary>
        /// Source value for CurrentValueForDisplay; setting it reformats that string.
        /// </summary>
        public float CurrentValue
        {
            get { return (float)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }

        /// <summary>
        /// Whole-number value shown as NewValueForDisplay.
        /// </summary>
        public int NewValue
        {
            get { return (int)GetValue(NewValueProperty); }
            set { SetValue(NewValueProperty, value); }
        }

        public string CurrentValueForDisplay
        {
            get { return (string)GetValue(CurrentValueForDisplayProperty); }
            set { SetValue(CurrentValueForDisplayProperty, value); }
        }

        public string NewValueForDisplay
        {
            get { return (string)GetValue(NewValuePropertyForDisplay); }
            set { SetValue(NewValuePropertyForDisplay, value); }
        }

        public int Min
        {
            get { return (int)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public int Max
        {
            get { return (int)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        ///     Slider step
        /// </summary>
        public float Step
        {
            get { return (float)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        ///     Gets or sets Unit Message
        /// </summary>
        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            // Bindings and styles call SetValue directly and skip this setter, so the display
            // updates live in HandleUnitPropertyChangedCallback rather than here.
            set
            {
                SetValue(UnitProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets Command.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void HandleUnitPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            var control = (ValueWithSliderAndNumericUpDownControl)dependencyObject;
            // Unit is appended with no separator: NewValue 5 with Unit "mm" shows "5mm".
            control.NewValueForDisplay = control.NewValue.ToString(CultureInfo.InvariantCulture) + control.Unit;
            // CurrentValue is formatted unrounded here, so 2.6 with Unit "V" shows "2.6V".
            control.CurrentValueForDisplay = control.CurrentValue.ToString(CultureInfo.InvariantCulture) + control.Unit;
        }

        private static void NewValuePropertyChangedCallback(DependencyObject dependencyObject,
           DependencyPropertyChangedEventArgs args)
        {
            // The int NewValue goes through the same float rounding, which leaves it unchanged.
            HandlePropertyChangedCallback(dependencyObject, args, (control, value) => { control.NewValueForDisplay = value; });
        }

        private static void CurrentValuePropertyChangedCallback(DependencyObject dependencyObject,
         DependencyPropertyChangedEventArgs args)
        {
            HandlePropertyChangedCallback(dependencyObject, args, (control, value) => { control.CurrentValueForDisplay = value; });
        }

        /// <summary>
        /// Shared by both value callbacks: converts the boxed new value to float, rounds it, and
        /// hands the formatted text to valueSetter, which picks the target string.
        /// </summary>
        private static void HandlePropertyChangedCallback(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args,
            Action<ValueWithSliderAndNumericUpDownControl, string> valueSetter
            )
        {
            var control = (ValueWithSliderAndNumericUpDownControl)dependencyObject;
            // Convert.ChangeType accepts either the boxed int from NewValue or the boxed float
            // from CurrentValue.
            var currentValue = (float)Convert.ChangeType(args.NewValue, typeof(float));
            // Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4, and 2.6 gives 3.
            currentValue = (float)Math.Round(currentValue, 0);
            // The invariant culture keeps the output independent of the user's locale; 7.6 with
            // Unit " kg" becomes "8 kg".
            valueSetter(control, currentValue.ToString(CultureInfo.InvariantCulture) + control.Unit);
        }

        private static void StepPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
        }

        private static void MinMaxPropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
        }
    }
}
