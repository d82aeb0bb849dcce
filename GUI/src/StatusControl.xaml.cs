/*
 * Drives the connection status light from a Status enum. EnumStatus is the input, and its change
 * callback writes the matching number into the nullable Status property. While the control is
 * disabled the callback writes Unknown instead. When the control is enabled again, the current
 * EnumStatus is replayed so that Status catches up.
 */
using lanleLor.Base;

using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
  /// <summary>
  /// Interaction logic for StatusControl.xaml
  /// </summary>
  public partial class StatusControl : UserControl
  {
    /// <summary>
    /// Starts at the number for Unknown, in step with the default of EnumStatus.
    /// </summary>
    public static readonly DependencyProperty StatusProperty =
      DependencyProperty.Register("Status", typeof(int?), typeof(StatusControl),
                                  new FrameworkPropertyMetadata((int?)global::lanleLor.Base.Status.Unknown));

    public int? Status
    {
      get { return (int?)GetValue(StatusProperty); }
      set { SetValue(StatusProperty, value); }
    }

    public static readonly DependencyProperty EnumStatusProperty =
      DependencyProperty.Register("EnumStatus", typeof(global::lanleLor.Base.Status), typeof(StatusControl),
                                  new PropertyMetadata(global::lanleLor.Base.Status.Unknown, OnEnumStatusChanged));

    public global::lanleLor.Base.Status EnumStatus
    {
      get { return (global::lanleLor.Base.Status)GetValue(EnumStatusProperty); }
      set { SetValue(EnumStatusProperty, value); }
    }

    private static void OnEnumStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is StatusControl control)) return;

      // While disabled, Status reads Unknown whatever EnumStatus holds; EnumStatus keeps its value
      // so it can be replayed on enable.
      if (!control.IsEnabled)
      {
        control.Status = (int?)global::lanleLor.Base.Status.Unknown;
        return;
      }

      // Each listed member maps to its own numeric value, so for these values the result equals a
      // cast of EnumStatus; any other value becomes Unknown.
      switch (control.EnumStatus)
      {
        case global::lanleLor.Base.Status.Unknown: control.Status = (int?)global::lanleLor.Base.Status.Unknown; break;
        case global::lanleLor.Base.Status.Online: control.Status = (int?)global::lanleLor.Base.Status.Online; break;
        case global::lanleLor.Base.Status.Busy: control.Status = (int?)global::lanleLor.Base.Status.Busy; break;
        case global::lanleLor.Base.Status.Error: control.Status = (int?)global::lanleLor.Base.Status.Error; break;
        default: control.Status = (int?)global::lanleLor.Base.Status.Unknown; break;
      }
    }

    public StatusControl()
    {
      InitializeComponent();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      // Only a switch to enabled is handled here; after a disable, Status changes only on the next
      // EnumStatus change.
      if (e.Property.Name == "IsEnabled" && (bool)e.NewValue)
      {
        // Skipped for Unknown, because Status already holds Unknown in that case and setting
        // Unknown again would raise no change.
        if (this.EnumStatus != global::lanleLor.Base.Status.Unknown)
        {
          var currentValue = this.EnumStatus;
          // A dependency property raises its callback only when the value differs, so
          // OnEnumStatusChanged is called directly to run with IsEnabled now true, leaving
          // EnumStatus itself untouched.
          OnEnumStatusChanged(this, new DependencyPropertyChangedEventArgs(EnumStatusProperty, currentValue, currentValue));
        }
      }
    }
  }
}
