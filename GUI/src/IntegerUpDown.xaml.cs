/*
 * An integer spin control whose allowed range comes from two dependency properties, MinimumCheck
 * and MaximumCheck. Their change callbacks copy each new value into the inherited Minimum and
 * Maximum. The constructor copies the defaults, 0 and 10000, because WPF does not run change
 * callbacks for default values. TryParse, IncrementValue and DecrementValue override the inherited
 * members, reading whole numbers from text and stepping by one within that range.
 */
using System;
using System.Windows;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for IntegerUpDown.xaml
    /// </summary>
    public partial class IntegerUpDown
    {
        /// <summary>
        /// Default 0; MinPropertyChangedCallback pushes every later value into the inherited
        /// Minimum.
        /// </summary>
        public static readonly DependencyProperty MinimumCheckProperty =
            DependencyProperty.Register(nameof(MinimumCheck), typeof(Int32), typeof(IntegerUpDown), new PropertyMetadata(0, MinPropertyChangedCallback));

        public static readonly DependencyProperty MaximumCheckProperty =
            DependencyProperty.Register(nameof(MaximumCheck), typeof(Int32), typeof(IntegerUpDown), new PropertyMetadata(10000, MaxPropertyChangedCallback));

        public Int32 MinimumCheck
        {
            get { return (Int32)GetValue(MinimumCheckProperty); }
            set { SetValue(MinimumCheckProperty, value); }
        }

        public Int32 MaximumCheck
        {
            get { return (Int32)GetValue(MaximumCheckProperty); }
            set { SetValue(MaximumCheckProperty, value); }
        }

        public IntegerUpDown()
        {
            InitializeComponent();
            // Without these two copies the inherited range would not match MinimumCheck and
            // MaximumCheck until markup assigned a different value.
            Minimum = MinimumCheck;
            Maximum = MaximumCheck;
        }

        private static void MinPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var integerUpDown = dependencyObject as IntegerUpDown;
            integerUpDown.Minimum = (Int32)dependencyPropertyChangedEventArgs.NewValue;
        }
        private static void MaxPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var integerUpDown = dependencyObject as IntegerUpDown;
            integerUpDown.Maximum = (Int32)dependencyPropertyChangedEventArgs.NewValue;
        }

        /// <summary>
        /// Input such as "12a" or an empty string returns false and leaves output at 0.
        /// </summary>
        public override Boolean TryParse(String input, out Int32 output)
        {
            return Int32.TryParse(input, out output);
        }

        public override Int32 IncrementValue(Int32 input)
        {
            // Input at or above Maximum snaps to Maximum; for example, with Maximum 10, input 9
            // gives 10 and input 12 gives 10.
            var result = input >= Maximum ? Maximum : input + 1;
            if (result >= Maximum)
            {
                result = Maximum;
            }
            return result;
        }

        public override Int32 DecrementValue(Int32 input)
        {
            // With Minimum 0, input 3 gives 2, input 0 stays 0, and input -5 is raised to 0.
            var result = input <= Minimum ? Minimum : input - 1;
            if (result < Minimum)
            {
                result = Minimum;
            }
            return result;
        }
    }
}
