/*
 * Animates a four-segment bar and a status marker from integer values held in dependency
 * properties. Setting any of the four percentages re-runs one 500 ms height animation per segment,
 * with each target computed by CalculateHeight from the control's Height, so all segments move
 * together. Status moves the _status marker by animating its bottom margin over 700 ms,
 * BrushCurrentStatus recolors the marker's border, and the four IsEnabled flags each dim a single
 * segment to half opacity. Every callback works on named elements from the XAML, so they all rely
 * on InitializeComponent having run in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for LoadStack.xaml
    /// </summary>
    public partial class LoadStack : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// All four percentage properties share OnPercentageChanged, so changing any one of them
        /// recomputes every segment. The default of 25 is never animated on its own: WPF calls the
        /// callback only when a value actually changes, so the segments keep their XAML heights
        /// until a percentage is first set to something other than 25.
        /// </summary>
        public static readonly DependencyProperty OverloadPercentageProperty =
            DependencyProperty.Register("OverloadPercentage", typeof(int),
                typeof(LoadStack), new PropertyMetadata(25, OnPercentageChanged));

        public static readonly DependencyProperty InOperationPercentageProperty =
            DependencyProperty.Register("InOperationPercentage", typeof(int),
                typeof(LoadStack), new PropertyMetadata(25, OnPercentageChanged));

        public static readonly DependencyProperty UnderloadPercentageProperty =
            DependencyProperty.Register("UnderloadPercentage", typeof(int),
                typeof(LoadStack), new PropertyMetadata(25, OnPercentageChanged));

        public static readonly DependencyProperty StandbyPercentageProperty =
            DependencyProperty.Register("StandbyPercentage", typeof(int),
                typeof(LoadStack), new PropertyMetadata(25, OnPercentageChanged));

        /// <summary>
        /// Status is read as a percentage of the control's Height when the marker is placed. The
        /// default 0 triggers no callback, so the marker keeps its XAML margin until Status first
        /// changes.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(int), typeof(LoadStack),
                                        new PropertyMetadata(0, OnStatusChanged));

        /// <summary>
        /// The default Red brush is never pushed to the marker, because the callback runs only on a
        /// change. The marker's border keeps its XAML brush until this property is set to a
        /// different brush.
        /// </summary>
        public static readonly DependencyProperty BrushCurrentStatusProperty =
            DependencyProperty.Register("BrushCurrentStatus", typeof(SolidColorBrush),
                                        typeof(LoadStack),
                                        new PropertyMetadata(Brushes.Red, OnBrushCurrentStatusChanged));

        /// <summary>
        /// Each IsEnabled flag has its own callback, and that callback only changes the opacity of
        /// one segment. The segment keeps its animated height whether the flag is on or off.
        /// </summary>
        public static readonly DependencyProperty IsEnabledOverloadPercentageProperty =
            DependencyProperty.Register("IsEnabledOverloadPercentage", typeof(bool), typeof(LoadStack),
                                        new PropertyMetadata(true, OnIsEnabledOverloadPercentageChanged));

        public static readonly DependencyProperty IsEnabledInOperationPercentageProperty =
            DependencyProperty.Register("IsEnabledInOperationPercentage", typeof(bool), typeof(LoadStack),
                                        new PropertyMetadata(true, OnIsEnabledInOperationPercentageChanged));

        public static readonly DependencyProperty IsEnabledUnderloadPercentageProperty =
            DependencyProperty.Register("IsEnabledUnderloadPercentage", typeof(bool), typeof(LoadStack),
                                        new PropertyMetadata(true, OnIsEnabledUnderloadPercentageChanged));

        public static readonly DependencyProperty IsEnabledStandbyPercentageProperty =
            DependencyProperty.Register("IsEnabledStandbyPercentage", typeof(bool), typeof(LoadStack),
                                        new PropertyMetadata(true, OnIsEnabledStandbyPercentageChanged));

        #endregion Dependency properties

        #region Constructors

        public LoadStack()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public int Status
        {
            get => (int)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }

        public int OverloadPercentage
        {
            get => (int)GetValue(OverloadPercentageProperty);
            set => SetValue(OverloadPercentageProperty, value);
        }

        public int InOperationPercentage
        {
            get => (int)GetValue(InOperationPercentageProperty);
            set => SetValue(InOperationPercentageProperty, value);
        }

        public int UnderloadPercentage
        {
            get => (int)GetValue(UnderloadPercentageProperty);
            set => SetValue(UnderloadPercentageProperty, value);
        }

        public int StandbyPercentage
        {
            get => (int)GetValue(StandbyPercentageProperty);
            set => SetValue(StandbyPercentageProperty, value);
        }

        public SolidColorBrush BrushCurrentStatus
        {
            get => (SolidColorBrush)GetValue(BrushCurrentStatusProperty);
            set => SetValue(BrushCurrentStatusProperty, value);
        }

        public bool IsEnabledOverloadPercentage
        {
            get => (bool)GetValue(IsEnabledOverloadPercentageProperty);
            set => SetValue(IsEnabledOverloadPercentageProperty, value);
        }

        public bool IsEnabledInOperationPercentage
        {
            get => (bool)GetValue(IsEnabledInOperationPercentageProperty);
            set => SetValue(IsEnabledInOperationPercentageProperty, value);
        }

        public bool IsEnabledUnderloadPercentage
        {
            get => (bool)GetValue(IsEnabledUnderloadPercentageProperty);
            set => SetValue(IsEnabledUnderloadPercentageProperty, value);
        }

        public bool IsEnabledStandbyPercentage
        {
            get => (bool)GetValue(IsEnabledStandbyPercentageProperty);
            set => SetValue(IsEnabledStandbyPercentageProperty, value);
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// The on percentage changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callbacks are registered only for LoadStack, so this cast succeeds for every
            // real call, and the null branch returns without touching any element.
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }

            // Each DoubleAnimation has only a target and a duration, so it starts from the
            // segment's current animated height. A change that arrives mid-animation replaces the
            // running one and continues from where the segment is, without a jump.
            var animDuration = TimeSpan.FromMilliseconds(500);

            // All four segments are recomputed, not only the one whose percentage changed, which
            // is why one shared callback can serve all four properties. Finished animations hold
            // their end value, which overrides any local Height set on the segments.
            loadStackControl._overload.BeginAnimation(HeightProperty,
                                       new DoubleAnimation(CalculateHeight(loadStackControl.OverloadPercentage, loadStackControl),
                                                           animDuration));

            loadStackControl._inOperation.BeginAnimation(HeightProperty,
                                          new DoubleAnimation(CalculateHeight(loadStackControl.InOperationPercentage, loadStackControl),
                                                              animDuration));

            loadStackControl._standby.BeginAnimation(HeightProperty,
                                      new DoubleAnimation(CalculateHeight(loadStackControl.StandbyPercentage, loadStackControl),
                                                          animDuration));

            loadStackControl._underload.BeginAnimation(HeightProperty,
                                        new DoubleAnimation(CalculateHeight(loadStackControl.UnderloadPercentage, loadStackControl),
                                                            animDuration));
        }

        /// <summary>
        /// The on is enabled percentage changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnIsEnabledOverloadPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }
            // Enabled gives full opacity and disabled gives 0.5. The segment still takes its share
            // of the stack height in both cases.
            if ((bool)e.NewValue)
            {
                loadStackControl._overload.Opacity = 1;
            }
            else
            {
                loadStackControl._overload.Opacity = 0.5;
            }
        }
        
        /// <summary>
        /// The on is enabled percentage changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnIsEnabledInOperationPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                loadStackControl._inOperation.Opacity = 1;
            }
            else
            {
                loadStackControl._inOperation.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The on is enabled percentage changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnIsEnabledUnderloadPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                loadStackControl._underload.Opacity = 1;
            }
            else
            {
                loadStackControl._underload.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The on is enabled percentage changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnIsEnabledStandbyPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                loadStackControl._standby.Opacity = 1;
            }
            else
            {
                loadStackControl._standby.Opacity = 0.5;
            }
        }

        /// <summary>
        /// The on status changed event.
        /// </summary>
        /// <param name="d">
        /// The d.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private static void OnStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }

            // The marker animation (700 ms) runs longer than the segment animations (500 ms).
            var animDuration = TimeSpan.FromMilliseconds(700);

            // Status is scaled against Height (ActualHeight when Height is not set) into a bottom
            // offset, clamped at zero and truncated to whole units. With Height 200 and Status 40,
            // the offset is 40 * 200 / 100 = 80, and any negative Status gives 0.
            var height = double.IsNaN(loadStackControl.Height) ? loadStackControl.ActualHeight : loadStackControl.Height;
            var topOffset = (int)Math.Max(0, loadStackControl.Status * height / 100.0);
            // Only an offset of exactly 0 is replaced, and it becomes 8. For example, Status 0
            // gives 8, while Status 2 at Height 200 gives 4.
            topOffset = topOffset == 0 ? 8 : topOffset;

            // Only the bottom margin varies: left and right stay at 5 and top stays at 0, so a
            // larger Status gives a larger bottom margin. Without a From value, the animation
            // starts from the current margin, so consecutive changes chain without a jump.
            var indicatorAnimation = new ThicknessAnimation(new Thickness(5, 0, 5, topOffset), animDuration);

            loadStackControl._status.BeginAnimation(MarginProperty, indicatorAnimation);
        }

        private static void OnBrushCurrentStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loadStackControl = d as LoadStack;

            if (loadStackControl == null)
            {
                return;
            }

            // The brush is assigned directly to the marker rather than bound, so only changes made
            // through this property reach it.
            loadStackControl._status.BorderBrush = (SolidColorBrush)e.NewValue;
        }

        /// <summary>
        /// The calculate height.
        /// </summary>
        /// <param name="percentage">
        /// The percentage.
        /// </param>
        /// <param name="ctrl">
        /// The ctrl.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        private static int CalculateHeight(int percentage, LoadStack ctrl)
        {
            // The segment height is the percentage of the control's Height (ActualHeight when
            // Height is not set) minus 5, never below 0, truncated
            // toward zero. With Height 200, 25 gives 0.25 * 200 - 5 = 45; with Height 150, 33
            // gives 49.5 - 5 = 44.5, which becomes 44. Because each segment loses 5, four segments
            // at 25 together fill Height minus 20.
            var height = double.IsNaN(ctrl.Height) ? ctrl.ActualHeight : ctrl.Height;
            return (int)Math.Max(0, percentage / 100.0 * height - 5);
        }

        #endregion Methods
    }
}
