/*
 * Uses two overlapping sliders as a lower and an upper handle that always stay at least one step
 * apart, and computes the pixel widths of the segment before the lower handle and of the range
 * between the handles. Minimum and Maximum set each slider's own range: the lower slider ends one
 * step below Maximum, and the upper slider starts one step above Minimum. Value-change handlers,
 * attached on the first load and detached on unload, push the other handle away whenever the two
 * would meet. Changes to LowerValue or UpperValue recompute the widths, but only once the grid has
 * a measured width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Svs.Controls
{
    /// <summary>
    /// Interaction logic for RangeSlider.xaml
    /// </summary>
    public partial class RangeSlider : UserControl
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(RangeSlider),
                new UIPropertyMetadata(0, OnMinimumChanged));

        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register("LowerValue", typeof(int), typeof(RangeSlider),
                new UIPropertyMetadata(0, OnLowerValueChanged));

        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register("UpperValue", typeof(int), typeof(RangeSlider),
                new UIPropertyMetadata(1, OnUpperValueChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(RangeSlider),
                new UIPropertyMetadata(1, OnMaximumChanged));

        /// <summary>
        /// Pixel width from the left edge to the lower handle, registered under the name
        /// FirstSegmentWidth.
        /// </summary>
        public static readonly DependencyProperty FirstSegmetWidthProperty =
            DependencyProperty.Register("FirstSegmentWidth", typeof(double), typeof(RangeSlider),
                new UIPropertyMetadata(0d));

        /// <summary>
        /// Pixel width between the handles, never below 1 once it has been computed.
        /// </summary>
        public static readonly DependencyProperty SelectedRangeWidthProperty =
            DependencyProperty.Register("SelectedRangeWidth", typeof(double), typeof(RangeSlider),
                new UIPropertyMetadata(0d));

        public RangeSlider()
        {
            InitializeComponent();

            // These ranges match the defaults Minimum 0 and Maximum 1, because WPF does not run
            // change callbacks for default values.
            this.LowerSlider.Minimum = 0;
            this.UpperSlider.Minimum = 1;
            this.LowerSlider.Maximum = 0;
            this.UpperSlider.Maximum = 1;

            this.Loaded += this.SliderLoaded;
        }

        public int Minimum
        {
            get { return (int)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public int LowerValue
        {
            get { return (int)this.GetValue(LowerValueProperty); }
            set { this.SetValue(LowerValueProperty, value); }
        }

        public int UpperValue
        {
            get { return (int)this.GetValue(UpperValueProperty); }
            set { this.SetValue(UpperValueProperty, value); }
        }

        public int Maximum
        {
            get { return (int)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public double FirstSegmentWidth
        {
            get { return (double)this.GetValue(FirstSegmetWidthProperty); }
            set { this.SetValue(FirstSegmetWidthProperty, value); }
        }

        public double SelectedRangeWidth
        {
            get { return (double)this.GetValue(SelectedRangeWidthProperty); }
            set { this.SetValue(SelectedRangeWidthProperty, value); }
        }

        private void SliderLoaded(object sender, RoutedEventArgs e)
        {
            this.LowerSlider.ValueChanged += this.LowerSliderValueChanged;
            this.UpperSlider.ValueChanged += this.UpperSliderValueChanged;

            // Runs once per instance: the handler unsubscribes itself after wiring up the slider
            // events.
            this.Loaded -= this.SliderLoaded;
            this.Unloaded += this.SliderUnloaded;

            // The first load is usually the earliest point at which the grid has an ActualWidth,
            // so the widths get their first values here.
            CalculateSelectedRangeWidth(this);
        }

        private void SliderUnloaded(object sender, RoutedEventArgs e)
        {
            this.LowerSlider.ValueChanged -= this.LowerSliderValueChanged;
            this.UpperSlider.ValueChanged -= this.UpperSliderValueChanged;

            this.Unloaded -= this.SliderUnloaded;
        }

        private void LowerSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Moving the lower handle onto or past the upper one pushes the upper handle to one
            // step above it, capped at Maximum: lower 5, upper 4 and Maximum 10 give upper 6.
            this.UpperSlider.Value = Math.Min(Math.Max(this.UpperSlider.Value, this.LowerSlider.Value + 1), this.Maximum);
        }

        private void UpperSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The same rule for the upper handle, floored at Minimum: upper 3, lower 5 and Minimum
            // 0 give lower 2.
            this.LowerSlider.Value = Math.Max(this.Minimum, Math.Min(this.UpperSlider.Value - 1, this.LowerSlider.Value));
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as RangeSlider;

            if (ctrl == null)
            {
                return;
            }

            // Raises a Maximum that is not above Minimum to Minimum + 1. With Minimum 10, setting
            // 5 stores 11; the nested callback then finds nothing to change, and the sliders end
            // at maxima 10 and 11.
            ctrl.Maximum = Math.Max(ctrl.Maximum, ctrl.Minimum + 1);
            ctrl.LowerSlider.Maximum = (ctrl.Maximum - 1);
            ctrl.UpperSlider.Maximum = ctrl.Maximum;
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as RangeSlider;

            if (ctrl == null)
            {
                return;
            }

            ctrl.LowerSlider.Minimum = ctrl.Minimum;
            // The upper slider starts one step above Minimum, so the two handles cannot share a
            // value at the low end.
            ctrl.UpperSlider.Minimum = (ctrl.Minimum + 1);
        }

        private static void OnLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // LowerValue and UpperValue changes only recompute the widths; they do not move the
            // sliders.
            CalculateSelectedRangeWidth(d as RangeSlider);
        }

        private static void OnUpperValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculateSelectedRangeWidth(d as RangeSlider);
        }

        private static void CalculateSelectedRangeWidth(RangeSlider ctrl)
        {
            if (ctrl != null && ctrl.grid.ActualWidth > 0)
            {
                // A 5-pixel inset at each end leaves ActualWidth - 10 for the scale. With width
                // 210, Minimum 0, Maximum 100, LowerValue 20 and UpperValue 70, the first segment
                // is 5 + 200 * 20 / 100 = 45, the last is 5 + 200 * 30 / 100 = 65, and the
                // selected range is 210 - 65 - 45 = 100.
                ctrl.FirstSegmentWidth = 5 + (ctrl.grid.ActualWidth - 10) * (ctrl.LowerValue - ctrl.Minimum) / (ctrl.Maximum - ctrl.Minimum);
                var secondSegmentWidth = 5 + (ctrl.grid.ActualWidth - 10) * (ctrl.Maximum - ctrl.UpperValue) / (ctrl.Maximum - ctrl.Minimum);

                // The floor of 1 keeps the width positive when the two handles sit together.
                ctrl.SelectedRangeWidth = Math.Max(ctrl.grid.ActualWidth - secondSegmentWidth - ctrl.FirstSegmentWidth, 1);
            }
        }
    }
}
