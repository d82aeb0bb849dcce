/*
 * Lets a user enter a percentage through a view model whose value, minimum and maximum mirror this
 * control's dependency properties. A change to Value, Minimum or Maximum runs one shared callback
 * that copies all three into the view model. When the view model reports a new Value, it is
 * written back to the Value property when it differs, so changes flow both ways. The view model is
 * created by a field initializer and subscribed to in the constructor before InitializeComponent.
 */
namespace Extension.DALI.Controls
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using lanleLor.Base.ViewModels;

  /// <summary>
  /// A control that displays up/down buttons to enter percentage values.
  /// The up/down buttons must be grouped together with another custom control.
  /// The following markup shows an example for grouping two percentage controls
  /// for a level:
  ///
  /// {Resource HorizontalLevelRangeViewTemplate}
  /// Resource file:
  /// <DataTemplate x:Key="HorizontalLevelRangeViewTemplate">
  ///       <StackPanel Orientation="Horizontal">
  ///           <local:PercentsUpDownControl Value="{Binding MinLevel}"
  ///                                      Maximum="100"
  ///                                      VerticalAlignment="Center"/>
  ///           <TextBlock Text="{StaticResource ViewStrings.hyphen}"/>
  ///           <local:PercentsUpDownControl Value="{Binding MaxLevel}"
  ///                                      Maximum="100"
  ///                                      VerticalAlignment="Center" />
  ///           <TextBlock Text="{StaticResource ViewStrings.percentAppendix}" Margin="8,0,0,0" />
  ///       </StackPanel>
  ///    </DataTemplate>
  /// </summary>
  public partial class PercentsUpDownControl : UserControl
  {
    #region Value Dependency Property
    /// <summary>
    /// Dependency property for Value
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register(nameof(Value),
                                  typeof(int),
                                  typeof(PercentsUpDownControl),
                                  new UIPropertyMetadata(0,
                                                         new PropertyChangedCallback(OnValueChanged)));

    /// <summary>
    /// Gets or sets the value for the PercentsUpDownControl
    /// </summary>
    public int Value
    {
      get
      {
        // The cast holds because Value is registered as int with default 0.
        return (int)GetValue(ValueProperty);
      }
      set
      {
        SetValue(ValueProperty, value);
      }
    }
    #endregion

    #region Minimum Dependency Property
    /// <summary>
    /// Dependency property for Minimum
    /// </summary>
    public static readonly DependencyProperty MinimumProperty =
      DependencyProperty.Register(nameof(Minimum),
                                  typeof(int),
                                  typeof(PercentsUpDownControl),
                                  new UIPropertyMetadata(0,
                                                         new PropertyChangedCallback(OnValueChanged)));

    /// <summary>
    /// Gets or sets the minimum value for the PercentsUpDownControl
    /// </summary>
    public int Minimum
    {
      get
      {
        return (int)GetValue(MinimumProperty);
      }
      set
      {
        SetValue(MinimumProperty, value);
      }
    }
    #endregion

    #region Maximum Dependency Property
    /// <summary>
    /// Dependency property for Maximum
    /// </summary>
    public static readonly DependencyProperty MaximumProperty =
      DependencyProperty.Register(nameof(Maximum),
                                  typeof(int),
                                  typeof(PercentsUpDownControl),
                                  new UIPropertyMetadata(255,
                                                         new PropertyChangedCallback(OnValueChanged)));

    /// <summary>
    /// Gets or sets the maximum value for the PercentsUpDownControl
    /// </summary>
    public int Maximum
    {
      get
      {
        return (int)GetValue(MaximumProperty);
      }
      set
      {
        SetValue(MaximumProperty, value);
      }
    }
    #endregion



    #region ViewModel
    /// <summary>
    /// Created eagerly with the argument 1, so the constructor always has an instance to subscribe
    /// to.
    /// </summary>
    private PercentsUpDownViewModel _context = new PercentsUpDownViewModel(1);

    /// <summary>
    /// Gets or sets the ViewModel.
    /// </summary>
    public PercentsUpDownViewModel Context
    {
      get
      {
        // If Context was set to null, a new view model with argument 1 is created on first read,
        // so callers never get null from this getter.
        return _context ?? (_context = new PercentsUpDownViewModel(1));
      }
      set
      {
        _context = value;
      }
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PercentsUpDownControl"/> class.
    /// </summary>
    public PercentsUpDownControl()
    {
      // Subscribes to the instance from the field initializer, so view-model Value changes reach
      // the Value property from construction on.
      Context.PropertyChanged += OnViewModelPropertyChanged;
      InitializeComponent();
    }

    /// <summary>
    /// Shared by Value, Minimum and Maximum, so a change to any one pushes all three. Example:
    /// markup setting only Maximum="100" sends Value 0, Minimum 0 and Maximum 100. Until some
    /// property changes, the defaults 0, 0 and 255 are not copied, and the view model keeps its own
    /// initial values.
    /// </summary>
    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The as-cast with a null check returns quietly instead of throwing if the callback gets any
      // other object.
      PercentsUpDownControl control = d as PercentsUpDownControl;
      if (control == null)
        return;

      // Value is copied before the limits, so the view model sees the new value while it still
      // holds the previous minimum and maximum.
      control.Context.Value = control.Value;
      control.Context.Minimum = control.Minimum;
      control.Context.Maximum = control.Maximum;
    }

    private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only Value changes flow back; any other property the view model reports, Minimum and
      // Maximum included, is ignored here.
      if ((e.PropertyName == nameof(PercentsUpDownViewModel.Value))
          && (sender is PercentsUpDownViewModel viewModel)
          && Value != viewModel.Value)
      {
        // The inequality check stops a loop. Setting Value runs OnValueChanged, which writes the
        // same number back into the view model. Example: the view model moves to 42, so Value
        // becomes 42 and the callback sets Context.Value to 42. If that raises PropertyChanged
        // again, it returns here, where 42 equals 42 and ends the cycle.
        Value = viewModel.Value;
      }
    }
  }
}
