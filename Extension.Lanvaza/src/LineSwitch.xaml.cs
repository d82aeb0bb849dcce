/*
 * Shows a grid that rotates about its centre. The angle comes from LineSwitchAngleValue through an
 * element-name binding, and it defaults to -45 degrees until it is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Lanvaza
{
  /// <summary>
  /// Interaction logic for LineSwitch.xaml
  /// </summary>
  public partial class LineSwitch : UserControl
  {
    /// <summary>
    /// The registered name must stay LineSwitchAngleValue because the XAML binding path uses that
    /// string.
    /// </summary>
    public static readonly DependencyProperty LineSwitchAngleProperty =
        DependencyProperty.Register("LineSwitchAngleValue", typeof(double), typeof(LineSwitch)
            , new UIPropertyMetadata(-45.0));

    public double LineSwitchAngleValue
    {
      get { return (double)GetValue(LineSwitchAngleProperty); }
      set { SetValue(LineSwitchAngleProperty, value); }
    }

    public LineSwitch()
    {
      InitializeComponent();
    }
  }
}
