/*
 * Shows the animated updates-available image. Setting StartAnimation to true or false sets
 * UpdateState to NewVersions or Valid. It also moves the control into the NewUpdates or NoUpdates
 * visual state, without transitions.
 */
using lanleLor.Utils;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace lanleLor.GUI.Controls
{
  /// <summary>
  /// Interaction logic for UpdateImageControl.xaml
  /// </summary>
  public partial class UpdateImageControl : UserControl
  {
    public static readonly DependencyProperty UpdateStateProperty =
      DependencyProperty.Register("UpdateState", typeof(AssemblyState), typeof(UpdateImageControl),
                                  new PropertyMetadata(AssemblyState.Valid));

    public AssemblyState UpdateState
    {
      get { return (AssemblyState)GetValue(UpdateStateProperty); }
      set { SetValue(UpdateStateProperty, value); }
    }

    public static readonly DependencyProperty StartAnimationProperty =
      DependencyProperty.Register("StartAnimation", typeof(bool), typeof(UpdateImageControl),
                                  new FrameworkPropertyMetadata(false, OnStartAnimationChanged));

    public bool StartAnimation
    {
      get { return (bool)GetValue(StartAnimationProperty); }
      set { SetValue(StartAnimationProperty, value); }
    }

    public UpdateImageControl()
    {
      InitializeComponent();
      // Sets Valid as a local value, which takes precedence over style setters; UpdateState has no
      // change callback, so this only fixes the starting value.
      this.SetValue(UpdateImageControl.UpdateStateProperty, AssemblyState.Valid);
    }

    private static void OnStartAnimationChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      if (!(source is UpdateImageControl control)) return;

      // UpdateState follows StartAnimation only through this callback; setting UpdateState
      // directly does not change StartAnimation or the visual state.
      var assemblyState = control.StartAnimation ? AssemblyState.NewVersions : AssemblyState.Valid;
      control.SetValue(UpdateStateProperty, assemblyState);

      // The final false skips visual transitions, so the control jumps straight to the named
      // state.
      VisualStateManager.GoToState(control, control.StartAnimation ? "NewUpdates" : "NoUpdates", false);
    }
  }
}
