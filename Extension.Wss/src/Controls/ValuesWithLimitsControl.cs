/*
 * A WPF user control that holds a value range (Minimum, Maximum), a lower and an upper limit
 * inside it, and two flags for a value falling below or going above those limits, all for binding
 * from XAML. Each CLR property only wraps GetValue/SetValue, so bindings, styles and change
 * notification go through the WPF property system. The six values are stored independently: no
 * order between them is enforced here, and the flags are not computed from the limits in this
 * class.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Wss.Controls
{
    public partial class ValuesWithLimitsControl : UserControl
    {
        /// <summary>
        /// The registered name matches the CLR property name, which WPF bindings and the XAML
        /// loader rely on to find the property; every property here defaults to 0 or false.
        /// </summary>
        public static readonly DependencyProperty LowerLimitProperty =
            DependencyProperty.Register("LowerLimit", typeof(int), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(int)));


        public static readonly DependencyProperty LowerLimitFallsBelowProperty =
            DependencyProperty.Register("LowerLimitFallsBelow", typeof(bool), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(bool)));


        public static readonly DependencyProperty UpperLimitProperty = DependencyProperty.Register(
            "UpperLimit", typeof(int), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(int)));


        public static readonly DependencyProperty UpperLimitExceedsProperty = DependencyProperty.Register(
            "UpperLimitExceeds", typeof(bool), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(bool)));


        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(int), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(int)));


        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int), typeof(ValuesWithLimitsControl), new PropertyMetadata(default(int)));

        public int Maximum
        {
            // The unboxing cast cannot meet null, because the property is registered as int with
            // an int default.
            get => (int) GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public int Minimum
        {
            get => (int) GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int LowerLimit
        {
            get => (int) GetValue(LowerLimitProperty);
            set => SetValue(LowerLimitProperty, value);
        }

        public bool LowerLimitFallsBelow
        {
            get => (bool) GetValue(LowerLimitFallsBelowProperty);
            set => SetValue(LowerLimitFallsBelowProperty, value);
        }

        public int UpperLimit
        {
            get => (int) GetValue(UpperLimitProperty);
            set => SetValue(UpperLimitProperty, value);
        }

        public bool UpperLimitExceeds
        {
            get => (bool) GetValue(UpperLimitExceedsProperty);
            set => SetValue(UpperLimitExceedsProperty, value);
        }

        public ValuesWithLimitsControl()
        {
            // Loads the control's paired XAML markup, so it must run before any named element in
            // it is used.
            InitializeComponent();
        }
    }
}
