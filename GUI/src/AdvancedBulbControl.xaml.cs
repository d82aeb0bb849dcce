/*
 * A bulb lit in the colour of LightWarmness; the group control (BulbsGroupControl) sets its range,
 * value and the opacity that shows the brightness.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lanleLor.GUI.Controls
{
    public partial class AdvancedBulbControl : UserControl
    {
        /// <summary>
        /// Min, Max and Value all default to 0, so the bulb has an empty range until the group
        /// control sets them, and nothing in this class coerces Value into the Min to Max range.
        /// </summary>
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
            "Min", typeof(int), typeof(AdvancedBulbControl), new PropertyMetadata(0));

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
            "Max", typeof(int), typeof(AdvancedBulbControl), new PropertyMetadata(0));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(AdvancedBulbControl), new PropertyMetadata(0));

        /// <summary>
        /// CustomOpacity defaults to 1.0, which is fully opaque; the group control changes it to
        /// show the brightness.
        /// </summary>
        public static readonly DependencyProperty CustomOpacityProperty = DependencyProperty.Register(
            "CustomOpacity", typeof(double), typeof(AdvancedBulbControl), new PropertyMetadata(1.0));

        /// <summary>
        /// The default colour is fully opaque (alpha byte 0xff) with the three colour bytes given
        /// here; the group control can replace it through the LightWarmness binding.
        /// </summary>
        public static readonly DependencyProperty LightWarmnessProperty = DependencyProperty.Register(
            "LightWarmness", typeof(Color), typeof(AdvancedBulbControl),
            new PropertyMetadata(Color.FromArgb(0xff, 0xf9, 0xa6, 0x11)));

        public AdvancedBulbControl()
        {
            // InitializeComponent loads the control's XAML, which is where these properties are
            // drawn.
            InitializeComponent();
        }

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue, because WPF bindings and styles set
        /// the dependency property directly without calling these setters, so logic added to a
        /// setter would be skipped for bound values.
        /// </summary>
        public int Min
        {
            get => (int) GetValue(MinProperty);
            set => SetValue(MinProperty, value);
        }

        public int Max
        {
            get => (int) GetValue(MaxProperty);
            set => SetValue(MaxProperty, value);
        }

        public int Value
        {
            get => (int) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double CustomOpacity
        {
            get => (double) GetValue(CustomOpacityProperty);
            set => SetValue(CustomOpacityProperty, value);
        }

        public Color LightWarmness
        {
            get => (Color) GetValue(LightWarmnessProperty);
            set => SetValue(LightWarmnessProperty, value);
        }
    }
}
