/*
 * Shows an indicator whose CustomOpacity is recalculated from Value, Min and Max whenever any of
 * the three changes. The result goes into CustomOpacity for the markup to bind to.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for BulbControl.xaml
    /// </summary>
    public partial class BulbControl : UserControl
    {
        public BulbControl()
        {
            InitializeComponent();
        }
        #region Dependency Properties

        /// <summary>
        /// Set only by OnCustomPropertyChanged. It keeps its default of 1.0 until Value, Min or Max
        /// is first changed.
        /// </summary>
        public static readonly DependencyProperty CustomOpacityProperty
            = DependencyProperty.Register("CustomOpacity", typeof(double), typeof(BulbControl),
                new UIPropertyMetadata(1.0));

        public double CustomOpacity
        {
            get { return (double)GetValue(CustomOpacityProperty); }
            set { SetValue(CustomOpacityProperty, value); }
        }

        /// <summary>
        /// Min, Max and Value share one callback, so changing any of them recomputes CustomOpacity
        /// from all three current values.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(int), typeof(BulbControl),
                new UIPropertyMetadata(0, OnCustomPropertyChanged));

        public int Min
        {
            get { return (int)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(int), typeof(BulbControl),
                new FrameworkPropertyMetadata(255, OnCustomPropertyChanged));

        public int Max
        {
            get { return (int)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty
            = DependencyProperty.Register("Value", typeof(int), typeof(BulbControl),
                new FrameworkPropertyMetadata(0, OnCustomPropertyChanged));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnCustomPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is BulbControl control))
            {
                return;
            }

            // Casting to double makes this a floating-point division. With Min 0 and Max 255, a
            // Value of 128 gives about 0.502. When Max - Min is zero, the result is infinity or
            // NaN and no exception is thrown.
            control.CustomOpacity = (double)(control.Value - control.Min) / (control.Max - control.Min);
        }

        #endregion Dependency Properties
    }
}
