/*
 * Colours the puzzle-piece badge by component version state. AssemblyState is mapped to a brush
 * resource key, and the brush found under that key is written to Fill. The constructor sets the
 * first Fill after InitializeComponent. Every later AssemblyState change repeats the lookup in
 * OnDefinitionChanged, so Fill always follows the state.
 */
using lanleLor.Utils;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lanleLor.GUI.Controls
{
  /// <summary>
  /// Interaction logic for PuzzleShapeControl.xaml
  /// </summary>
  public partial class PuzzleShapeControl : UserControl
  {
    /// <summary>
    /// Resource keys that the brushes are looked up under with FindResource.
    /// </summary>
    [Localizable(false)]
    private const string BlueFill = "blueFill";

    [Localizable(false)]
    private const string RedFill = "redFill";

    [Localizable(false)]
    private const string GreenFill = "greenFill";

    [Localizable(false)]
    private const string GrayFill = "grayFill";

    [Localizable(false)]
    public static readonly DependencyProperty FillProperty =
      DependencyProperty.Register("Fill", typeof(Brush), typeof(PuzzleShapeControl),
                                  new UIPropertyMetadata(null));

    public Brush Fill
    {
      get { return (Brush)GetValue(FillProperty); }
      set { SetValue(FillProperty, value); }
    }

    public static readonly DependencyProperty AnimationEnabledProperty =
      DependencyProperty.Register("AnimationEnabled", typeof(bool), typeof(PuzzleShapeControl),
                                  new PropertyMetadata(false));

    public bool AnimationEnabled
    {
      get { return (bool)GetValue(AnimationEnabledProperty); }
      set { SetValue(AnimationEnabledProperty, value); }
    }

    [Localizable(false)]
    public static readonly DependencyProperty AssemblyStateProperty =
      DependencyProperty.Register("AssemblyState", typeof(AssemblyState), typeof(PuzzleShapeControl),
                                  new FrameworkPropertyMetadata(AssemblyState.Valid, OnDefinitionChanged));

    public AssemblyState AssemblyState
    {
      get { return (AssemblyState)GetValue(AssemblyStateProperty); }
      set { SetValue(AssemblyStateProperty, value); }
    }

    public PuzzleShapeControl()
    {
      this.InitializeComponent();
      // Dependency property callbacks do not run for the default value, so Fill is set here for
      // the starting Valid state, which gives the green brush.
      this.SetValue(FillProperty, this.FindResource(GetBrushResourceKey(AssemblyState)));
    }

    private static void OnDefinitionChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      if (!(source is PuzzleShapeControl control)) return;

      var key = GetBrushResourceKey(control.AssemblyState);
      // FindResource searches this control, then its ancestors and the application resources, and
      // throws if no resource has the key.
      control.Fill = (Brush)control.FindResource(key);
    }

    /// <summary>
    /// Public and static so other code can pick the same brush key for a state. NewVersions and
    /// Outdated give red, while Valid, OldVersions and any other value give green.
    /// </summary>
    public static string GetBrushResourceKey(AssemblyState assemblyState)
    {
      switch (assemblyState)
      {
        case AssemblyState.NewVersions:
        case AssemblyState.Outdated:
          return PuzzleShapeControl.RedFill;

        case AssemblyState.Valid:
        case AssemblyState.OldVersions:
          return PuzzleShapeControl.GreenFill;

        // Any state not listed above also falls back to green.
        default:
          return PuzzleShapeControl.GreenFill;
      }
    }
  }
}
