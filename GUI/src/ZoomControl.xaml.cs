/*
 * A zoom factor control that keeps Zoom between Minimum (0.6) and Maximum (1.6) by clamping inside
 * Zoom's own change callback, which also stores the rounded percentage. Entering the more or less
 * buttons starts a 10 ms DispatcherTimer that moves Zoom by one step per tick until the bound is
 * reached. Leaving the button stops the timer and clears it. The mouse wheel moves Zoom by three
 * steps unless IsLocked is set. The wheel handler is attached on Loaded and removed on Unloaded.
 * Of the members in this file, only the wheel handler reads IsLocked.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for ZoomControl.xaml
    /// </summary>
    public partial class ZoomControl
    {
        /// <summary>
        /// Each timer exists only while the pointer is over its button; the leave handlers stop it
        /// and set it back to null.
        /// </summary>
        private DispatcherTimer _moreTimer;
        private DispatcherTimer _lessTimer;
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(Double), typeof(ZoomControl), new UIPropertyMetadata(0.6d));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(Double), typeof(ZoomControl), new UIPropertyMetadata(1.6d));

        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(Double), typeof(ZoomControl), 
                new FrameworkPropertyMetadata(1d, OnZoomChanged));

        /// <summary>
        /// Private value derived from Zoom; for example, a Zoom of 1.25 gives 125.
        /// </summary>
        private static readonly DependencyProperty ZoomInPercentsProperty =
            DependencyProperty.Register("ZoomInPercents", typeof(Int32), typeof(ZoomControl), new UIPropertyMetadata(100));

        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(Boolean), typeof(ZoomControl), new UIPropertyMetadata(false));

        public Double Minimum
        {
            get { return (Double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public Double Maximum
        {
            get { return (Double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public Double Zoom
        {
            get { return (Double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
        private Int32 ZoomInPercents
        {
            get { return (Int32)GetValue(ZoomInPercentsProperty); }
            set { SetValue(ZoomInPercentsProperty, value); }
        }

        public Boolean IsLocked
        {
            get { return (Boolean)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        /// <summary>
        /// 0.009 per tick. Going from 1.0 to 1.6 takes 67 ticks (0.6 / 0.009 is about 66.7), and
        /// the last tick overshoots before clamping.
        /// </summary>
        private readonly Double _step;

        public ZoomControl()
        {
            _step = 0.009d;
            Loaded += ZoomControlLoaded;
            Unloaded += ZoomControlUnloaded;
            InitializeComponent();
        }

        private static void OnZoomChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (!(source is ZoomControl control))
                return;
            // Assigning Zoom here re-enters this callback with the clamped value; for example,
            // 1.604 becomes 1.6, and ZoomInPercents becomes 160.
            if (control.Zoom > control.Maximum)
                control.Zoom = control.Maximum;
            if (control.Zoom < control.Minimum)
                control.Zoom = control.Minimum;
            // For example, a Zoom of 1.234 gives 123.
            control.ZoomInPercents = (Int32)Math.Round(control.Zoom * 100d);
        }

        private void ZoomInPercentsButtonClick(Object sender, RoutedEventArgs e)
        {
            // Resets the zoom to 100 percent.
            Zoom = 1d;
        }
        private void MoreButtonMouseEnter(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _moreTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(10d) };
            _moreTimer.Tick += (o, args) =>
            {
                // The bound check stops growth at Maximum; for example, 1.595 plus 0.009 is 1.604,
                // which OnZoomChanged clamps to 1.6.
                if (Zoom < Maximum && _moreTimer != null)
                {
                    Zoom += _step;
                }
            };
            _moreTimer.Start();
        }
        private void MoreButtonMouseLeave(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Stopping and clearing the timer ends the repeated zoom as soon as the pointer
            // leaves.
            if (_moreTimer != null)
            {
                _moreTimer.Stop();
                _moreTimer = null;
            }
        }
        private void LessButtonMouseEnter(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _lessTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(10d) };
            _lessTimer.Tick += (o, args) =>
            {
                // This mirrors the increase timer; for example, 0.605 minus 0.009 is 0.596, which
                // is clamped to 0.6.
                if (Zoom > Minimum && _lessTimer != null)
                {
                    Zoom -= _step;
                }
            };
            _lessTimer.Start();
        }
        private void LessButtonMouseLeave(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_lessTimer != null)
            {
                _lessTimer.Stop();
                _lessTimer = null;
            }
        }

        private void SliderMouseWheel(Object sender, MouseWheelEventArgs e)
        {
            // The sender is the control itself because the handler is attached to its own
            // MouseWheel; a locked control ignores the wheel.
            if (!(sender is ZoomControl control) || control.IsLocked)
                return;
            // Only the sign of Delta matters, so each wheel event moves Zoom by 0.027 whatever its
            // size.
            if (e.Delta > 0 && Zoom < Maximum)
            {
                Zoom = Zoom + (3 * _step);
            }

            if (e.Delta < 0 && Zoom > Minimum)
            {
                Zoom = Zoom - (3 * _step);
            }
        }

        private void ZoomControlLoaded(Object sender, RoutedEventArgs e)
        {
            // Pairing this with the removal in Unloaded keeps the handler from being attached
            // twice when the control is loaded again.
            MouseWheel += SliderMouseWheel;
        }

        private void ZoomControlUnloaded(Object sender, RoutedEventArgs e)
        {
            MouseWheel -= SliderMouseWheel;
        }
    }
}
