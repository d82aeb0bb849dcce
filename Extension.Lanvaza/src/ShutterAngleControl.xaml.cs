/*
 * Turns two inputs into display values. Setting ShutterAngle recomputes Angle, and setting
 * ShutterPosition recomputes three slat offsets at one, two and three times a shared proportion.
 * Both are property-changed callbacks, so the derived values change only when an input gets a new
 * value. Until then the defaults leave Angle at 0 and every slat offset at 0.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Lanvaza
{
  /// <summary>
  /// Interaction logic for ShutterAngleControl.xaml
  /// </summary>
  public partial class ShutterAngleControl : UserControl
  {
    private const int Factor = 10;
    private const int MaxValue = 255;
    private const int MiddleValue = 127;

    public static readonly DependencyProperty ShutterAngleProperty =
        DependencyProperty.Register("ShutterAngle", typeof(int), typeof(ShutterAngleControl),
            new FrameworkPropertyMetadata(MiddleValue, OnShutterAngleChanged));

    public static readonly DependencyProperty Shutter1PositionProperty = DependencyProperty.Register(
        "Shutter1Position", typeof(int), typeof(ShutterAngleControl));

    public static readonly DependencyProperty Shutter2PositionProperty = DependencyProperty.Register(
        "Shutter2Position", typeof(int), typeof(ShutterAngleControl));

    public static readonly DependencyProperty Shutter3PositionProperty = DependencyProperty.Register(
        "Shutter3Position", typeof(int), typeof(ShutterAngleControl));

    public static readonly DependencyProperty AngleProperty =
        DependencyProperty.Register("Angle", typeof(double), typeof(ShutterAngleControl), new UIPropertyMetadata(0.0));

    public static readonly DependencyProperty ShutterPositionProperty = DependencyProperty.Register(
        "ShutterPosition", typeof(int), typeof(ShutterAngleControl),
        new FrameworkPropertyMetadata(Factor, OnShutterPositionChanged));

    /// <summary>
    /// This field is static, so all instances share it. Each constructor writes the same value,
    /// which OnShutterPositionChanged reads when it scales positions.
    /// </summary>
    private static double _proportion;

    public ShutterAngleControl()
    {
      InitializeComponent();
      _proportion = 0.0522875816993464;
    }

    public int ShutterAngle
    {
      get => (int)GetValue(ShutterAngleProperty);
      set => SetValue(ShutterAngleProperty, value);
    }

    /// <summary>
    /// The CLR wrapper is private, but AngleProperty is public and registered as Angle, so bindings
    /// can still read it.
    /// </summary>
    private double Angle
    {
      get => (double)GetValue(AngleProperty);
      set => SetValue(AngleProperty, value);
    }

    public int Shutter1Position
    {
      get => (int)GetValue(Shutter1PositionProperty);
      set => SetValue(Shutter1PositionProperty, value);
    }

    public int Shutter2Position
    {
      get => (int)GetValue(Shutter2PositionProperty);
      set => SetValue(Shutter2PositionProperty, value);
    }

    public int Shutter3Position
    {
      get => (int)GetValue(Shutter3PositionProperty);
      set => SetValue(Shutter3PositionProperty, value);
    }

    public int ShutterPosition
    {
      get => (int)GetValue(ShutterPositionProperty);
      set => SetValue(ShutterPositionProperty, value);
    }

    private static void OnShutterPositionChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      var shutter = source as ShutterAngleControl;
      if (shutter == null) return;
      // Each product is cast to int, which truncates toward zero. With ShutterPosition 10, the
      // products 0.52, 1.05 and 1.57 give offsets 0, 1 and 1.
      shutter.Shutter1Position = (int)(shutter.ShutterPosition * _proportion * 1);
      shutter.Shutter2Position = (int)(shutter.ShutterPosition * _proportion * 2);
      shutter.Shutter3Position = (int)(shutter.ShutterPosition * _proportion * 3);
    }

    private static void OnShutterAngleChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      var shutter = source as ShutterAngleControl;
      if (shutter == null) return;
      // Maps the value linearly around MiddleValue, and nothing clamps it. 127 gives 0, 0 gives
      // -50, and 255 gives 128 × 50 / 127 ≈ 50.39 degrees. The 50.0 literal makes the division
      // floating-point.
      shutter.Angle = (shutter.ShutterAngle - MiddleValue) * 50.0 / 127.0;
    }
  }
}
