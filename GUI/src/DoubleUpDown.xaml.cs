/*
 * Supplies UpDownBase<double> with parse, increment and decrement overrides for double values,
 * each rounding its result to Round decimal places so that repeated steps don't pile up binary
 * fractions. The integer MinimumCheck and MaximumCheck properties feed the base Minimum and
 * Maximum. Their change callbacks copy each new value across. The constructor copies the defaults
 * once, because WPF raises no change callback for a property's default value.
 */
using System;
using System.Windows;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    ///     Interaction logic for DoubleUpDown.xaml
    /// </summary>
    public partial class DoubleUpDown : UpDownBase<double>
    {
        /// <summary>
        /// Amount added or subtracted per step, 0.1 unless set.
        /// </summary>
        public static readonly DependencyProperty StepProperty =
        DependencyProperty.Register("Step",
                                    typeof(double),
                                    typeof(DoubleUpDown),
                                    new PropertyMetadata(0.1));

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// Round is the digit count passed to Math.Round, which accepts only 0 to 15 and throws
        /// outside that range; the default keeps one decimal.
        /// </summary>
        public static readonly DependencyProperty RoundProperty = DependencyProperty.Register("Round", typeof(int), typeof(DoubleUpDown), new PropertyMetadata(1));
        public static readonly DependencyProperty MinimumCheckProperty = DependencyProperty.Register("MinimumCheck", typeof(int), typeof(DoubleUpDown), new PropertyMetadata(0, MinPropertyChangedCallback));
        public static readonly DependencyProperty MaximumCheckProperty = DependencyProperty.Register("MaximumCheck", typeof(int), typeof(DoubleUpDown), new PropertyMetadata(10000, MaxPropertyChangedCallback));

        private static void MinPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (DoubleUpDown)dependencyObject;
            control.Minimum = (int)dependencyPropertyChangedEventArgs.NewValue;
        }

        private static void MaxPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (DoubleUpDown)dependencyObject;
            control.Maximum = (int)dependencyPropertyChangedEventArgs.NewValue;
        }

        public int Round
        {
            get { return (int)GetValue(RoundProperty); }
            set { SetValue(RoundProperty, value); }
        }

        public int MinimumCheck
        {
            get { return (int)GetValue(MinimumCheckProperty); }
            set { SetValue(MinimumCheckProperty, value); }
        }

        public int MaximumCheck
        {
            get { return (int)GetValue(MaximumCheckProperty); }
            set { SetValue(MaximumCheckProperty, value); }
        }


        public DoubleUpDown()
        {
            InitializeComponent();
            // Copies the defaults 0 and 10000, which never reach the callbacks above.
            Minimum = MinimumCheck;
            Maximum = MaximumCheck;
        }
        public override bool TryParse(string input, out double output)
        {
            // On failure double.TryParse yields 0, which rounds to 0, and the false result is
            // still returned; on success "2.36" with Round 1 becomes 2.4.
            var rlt = double.TryParse(input, out output);
            output = Math.Round(output, Round);
            return rlt;
        }

        public override double IncrementValue(double input)
        {
            // For example 0.2 + 0.1 is 0.30000000000000004 in binary floating point; rounding to
            // one digit gives 0.3.
            return Math.Round(input + Step, Round);
        }

        public override double DecrementValue(double input)
        {
            return Math.Round(input - Step, Round);
        }

    }
}
