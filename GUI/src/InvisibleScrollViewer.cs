/*
 * Hides both scroll bars of a ScrollViewer and exposes the offset along one axis, picked by
 * Orientation, as the bindable Value. Each scroll change is added to Value, and setting Value from
 * outside scrolls to it. The wheel moves 20 units per event. _isApplyingScrollChange is raised
 * while ScrollChanged writes Value, so the resulting OnValueChanged call returns instead of
 * scrolling again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lanleLor.GUI.Controls
{
    public class InvisibleScrollViewer : ScrollViewer
    {
        /// <summary>
        /// True only during the Value update in InvisibleScrollViewerScrollChanged; both static
        /// handlers check it.
        /// </summary>
        private bool _isApplyingScrollChange;

        public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register("Value",
                                    typeof(double),
                                    typeof(InvisibleScrollViewer),
                                    new FrameworkPropertyMetadata(0.0, OnValueChanged));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Registered under the name "Orientation"; Vertical means vertical offsets are read and
        /// set, and any other value uses horizontal ones.
        /// </summary>
        public static readonly DependencyProperty IsVerticalProperty =
        DependencyProperty.Register("Orientation",
                                    typeof(Orientation),
                                    typeof(InvisibleScrollViewer),
                                    new UIPropertyMetadata(Orientation.Vertical));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(IsVerticalProperty); }
            set { SetValue(IsVerticalProperty, value); }
        }

        public InvisibleScrollViewer()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            ScrollChanged += InvisibleScrollViewerScrollChanged;
            PreviewMouseWheel += InvisibleScrollViewerPreviewMouseWheel;
        }

        private static void InvisibleScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!(sender is InvisibleScrollViewer viewer) || viewer._isApplyingScrollChange)
            {
                return;
            }

            // Only the sign of Delta counts: from Value 100, wheel up (positive) targets 80 and
            // wheel down targets 120, however large Delta is.
            var value = viewer.Value + (e.Delta > 0 ? -20 : 20);

            if (viewer.Orientation == Orientation.Vertical)
            {
                viewer.ScrollToVerticalOffset(value);
            }
            else
            {
                viewer.ScrollToHorizontalOffset(value);
            }

            // Marking the event handled keeps the base ScrollViewer from applying its own wheel
            // scroll on top of this one.
            e.Handled = true;
        }

        private void InvisibleScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _isApplyingScrollChange = true;
            // Adds the change instead of reading the offset: Value 40 with VerticalChange 20
            // becomes 60.
            Value += Orientation == Orientation.Vertical ? e.VerticalChange : e.HorizontalChange;
            _isApplyingScrollChange = false;
        }

        private static void OnValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is InvisibleScrollViewer viewer) || viewer._isApplyingScrollChange)
            {
                return;
            }

            viewer.Value = (double)e.NewValue;
            if (viewer.Orientation == Orientation.Vertical)
            {
                viewer.ScrollToVerticalOffset(viewer.Value);
            }
            else
            {
                viewer.ScrollToHorizontalOffset(viewer.Value);
            }
        }
    }
}
