/*
 * Holds the read-only/read-write mode switch as two linked dependency properties. IsReadWrite is
 * the input, and its change callback sets IsReadOnly to the opposite value, so bindings can use
 * either sense.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
  /// <summary>
  /// Interaction logic for ModeControl.xaml
  /// </summary>
  public partial class ModeControl : UserControl
  {
    /// <summary>
    /// Defaults to true so it matches the false default of IsReadWrite before any change has run.
    /// </summary>
    public static readonly DependencyProperty IsReadOnlyProperty =
      DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ModeControl),
                                  new UIPropertyMetadata(true));

    public bool IsReadOnly
    {
      get { return (bool)GetValue(IsReadOnlyProperty); }
      set { SetValue(IsReadOnlyProperty, value); }
    }

    public static readonly DependencyProperty IsReadWriteProperty =
      DependencyProperty.Register("IsReadWrite", typeof(bool), typeof(ModeControl),
                                  new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsReadWriteChanged)));

    public bool IsReadWrite
    {
      get { return (bool)GetValue(IsReadWriteProperty); }
      set { SetValue(IsReadWriteProperty, value); }
    }

    private static void OnIsReadWriteChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      // Runs only when IsReadWrite changes, so writing IsReadOnly directly leaves IsReadWrite as
      // it is and the link goes one way.
      if (source is ModeControl control) control.IsReadOnly = !control.IsReadWrite;
    }

    public ModeControl()
    {
      InitializeComponent();
    }
  }
}
