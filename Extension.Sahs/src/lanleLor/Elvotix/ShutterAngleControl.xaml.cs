/*
 * A user control that derives display values from two inputs. A change to ShutterAngle, on a 0 to
 * 255 scale, recomputes Angle around MiddleValue. A change to ShutterPosition recomputes three
 * positions as one, two and three times the shared _proportion. The derived values are set only
 * from the change callbacks, so the defaults are not passed through them.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Elvotix
{
    public partial class ShutterAngleControl : UserControl
    {
        /// <summary>
        /// Default MaxValue / 2 is integer division, 255 / 2 = 127, which equals MiddleValue; the
        /// callback would give Angle 0.0, matching Angle's own default, even though it does not run
        /// for the default.
        /// </summary>
        public static readonly DependencyProperty ShutterAngleProperty = 
            DependencyProperty.Register("ShutterAngle", typeof(int), typeof(ShutterAngleControl), new FrameworkPropertyMetadata(MaxValue / 2, OnShutterAngleChanged));
        public static readonly DependencyProperty Shutter1PositionProperty = 
            DependencyProperty.Register("Shutter1Position", typeof(int), typeof(ShutterAngleControl));
        public static readonly DependencyProperty Shutter2PositionProperty = 
            DependencyProperty.Register("Shutter2Position", typeof(int), typeof(ShutterAngleControl));
        public static readonly DependencyProperty Shutter3PositionProperty =
            DependencyProperty.Register("Shutter3Position", typeof(int), typeof(ShutterAngleControl));

        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(ShutterAngleControl), new UIPropertyMetadata(0.0));
        /// <summary>
        /// Default is Factor (10), but the callback runs only on a change, so the three positions
        /// stay 0 until ShutterPosition is set to a different value.
        /// </summary>
        public static readonly DependencyProperty ShutterPositionProperty = 
            DependencyProperty.Register("ShutterPosition", typeof(int), typeof(ShutterAngleControl), new FrameworkPropertyMetadata(Factor, OnShutterPositionChanged));

        /// <summary>
        /// Static, so it is shared by all instances; it is 0 until the first constructor runs and
        /// is then reassigned the same value by each new instance.
        /// </summary>
        private static double _proportion;
        private const int MaxValue = 255;
        private const int MiddleValue = 127;
        private const int Factor = 10;
       
        public ShutterAngleControl()
        {
            InitializeComponent();
            _proportion = 0.0522875816993464;
        }

        public int ShutterAngle
        {
            get { return (int)GetValue(ShutterAngleProperty); }
            set { SetValue(ShutterAngleProperty, value); }
        }

        private double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public int Shutter1Position
        {
            get { return (int)GetValue(Shutter1PositionProperty); }
            set { SetValue(Shutter1PositionProperty, value); }
        }

        public int Shutter2Position
        {
            get { return (int)GetValue(Shutter2PositionProperty); }
            set { SetValue(Shutter2PositionProperty, value); }
        }

        public int Shutter3Position
        {
            get { return (int)GetValue(Shutter3PositionProperty); }
            set { SetValue(Shutter3PositionProperty, value); }
        }

        public int ShutterPosition
        {
            get { return (int)GetValue(ShutterPositionProperty); }
            set { SetValue(ShutterPositionProperty, value); }
        }

        /// <summary>
        /// Results are truncated toward zero; for ShutterPosition 10: 10 × 0.0522875816993464 ≈
        /// 0.52 gives 0, ≈ 1.05 gives 1 and ≈ 1.57 gives 1.
        /// </summary>
        private static void OnShutterPositionChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ShutterAngleControl control = source as ShutterAngleControl;
            if (control == null) return;

            control.Shutter1Position = (int)(control.ShutterPosition * _proportion * 1);
            control.Shutter2Position = (int)(control.ShutterPosition * _proportion * 2);
            control.Shutter3Position = (int)(control.ShutterPosition * _proportion * 3);
        }

        private static void OnShutterAngleChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ShutterAngleControl control = source as ShutterAngleControl;
            if (control == null) return;

            // Maps the angle linearly with 0 at MiddleValue: 0 gives -50, 127 gives 0, and 255
            // gives 128 × 50 / 127 ≈ 50.39, slightly past 50 because the scale is not symmetric.
            control.Angle = (control.ShutterAngle - MiddleValue) * 50.0 / MiddleValue;
        }
    }
}
