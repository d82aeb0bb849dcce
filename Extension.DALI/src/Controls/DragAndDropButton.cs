/*
 * Extends a WPF button with boolean dependency properties that describe a device's state in the
 * panel: group membership, selected group, selection, failure, warnings, overlapping groups and a
 * group-versus-single-device conflict. All of them default to false and are set from outside
 * through bindings or setters, except IsDragOver. The button drives IsDragOver itself: once it is
 * loaded it listens to drag enter, leave and drop, setting the flag true on enter and false on
 * leave or drop. A style trigger can then highlight the drop target. The drag handlers are removed
 * again when the button unloads.
 */
namespace Extension.DALI.Controls
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Subclass of the Button to be used in a WrapPanel containing the
  /// DIMPads.
  /// </summary>
  public class DragAndDropButton : Button
  {
    #region Dependency Properties

    /// <summary>
    /// Gets or sets a value indicating whether the button is within a group
    /// property
    /// </summary>
    public bool IsInGroup
    {
      // Reads go through the dependency-property store, so bindings, styles and triggers all see
      // one value; the cast holds because the property is registered as bool with a false default.
      get { return (bool)GetValue(IsInGroupProperty); }
      set { SetValue(IsInGroupProperty, value); }
    }

    /// <summary>
    /// Dependency property for IsInGroup.
    /// </summary>
    public static readonly DependencyProperty IsInGroupProperty = DependencyProperty.Register(
      "IsInGroup",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether the button is within the selected group
    /// property
    /// </summary>
    public bool IsInSelectedGroup
    {
      // Independent of IsInGroup: nothing in this class ties the two flags together, so this can
      // be true while IsInGroup is false.
      get { return (bool)GetValue(IsInSelectedGroupProperty); }
      set { SetValue(IsInSelectedGroupProperty, value); }
    }

    /// <summary>
    /// Dependency property for IsInSelectedGroup.
    /// </summary>
    public static readonly DependencyProperty IsInSelectedGroupProperty = DependencyProperty.Register(
      "IsInSelectedGroup",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));


    /// <summary>
    /// Gets or sets a value indicating whether a element is currently over the button
    /// property
    /// </summary>
    public bool IsDragOver
    {
      // The only flag this class writes itself; the drag handlers below assign it as a local value
      // on every enter, leave and drop.
      get { return (bool)GetValue(IsDragOverProperty); }
      set { SetValue(IsDragOverProperty, value); }
    }

    /// <summary>
    /// Dependency property for IsDragOver.
    /// </summary>
    public static readonly DependencyProperty IsDragOverProperty = DependencyProperty.Register(
      "IsDragOver",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether this button has been selected
    /// property
    /// </summary>
    public bool IsSelected
    {
      get { return (bool)GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }

    /// <summary>
    /// Dependency property for IsSelected.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
      "IsSelected",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));




    /// <summary>
    /// Gets or sets a value indicating whether error has been found witch is configured 
    /// property
    /// </summary>
    public bool HasFailure
    {
      // Like the other state flags, this changes nothing in the button's behaviour; it only
      // exposes state for templates and triggers to show.
      get { return (bool)GetValue(HasFailureProperty); }
      set { SetValue(HasFailureProperty, value); }
    }

    /// <summary>
    /// Dependency property for HasFailure.
    /// </summary>
    public static readonly DependencyProperty HasFailureProperty = DependencyProperty.Register(
      "HasFailure",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));


    /// <summary>
    /// Gets or sets a value indicating whether warnings have been found witch is configured 
    /// property
    /// </summary>
    public bool HasWarnings
    {
      // Registered with plain PropertyMetadata and default(bool) instead of
      // UIPropertyMetadata(false), which still gives false, so it reads like the other flags.
      get { return (bool)GetValue(HasWarningsProperty); }
      set { SetValue(HasWarningsProperty, value); }
    }

    /// <summary>
    ///  Dependency property for HasWarnings
    /// </summary>
    public static readonly DependencyProperty HasWarningsProperty = DependencyProperty.Register(nameof(HasWarnings),
      typeof(bool),
      typeof(DragAndDropButton),
      new PropertyMetadata(default(bool)));


    /// <summary>
    /// Gets or sets a value indicating whether this gui element is in two overlapping groups
    /// property
    /// </summary>
    public bool IsInOverlappingGroups
    {
      get { return (bool)GetValue(IsInOverlappingGroupsProperty); }
      set { SetValue(IsInOverlappingGroupsProperty, value); }
    }

    /// <summary>
    /// Dependency property for IsInOverlappingGroups.
    /// </summary>
    public static readonly DependencyProperty IsInOverlappingGroupsProperty = DependencyProperty.Register(
      "IsInOverlappingGroups",
      typeof(bool),
      typeof(DragAndDropButton),
      new UIPropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether there is a conflict with a configured 
    /// single device and configured group.
    /// property
    /// </summary>
    public bool ConflictGroupVsSingleDevice
    {
      // Also uses PropertyMetadata(false), so its default matches the other flags.
      get { return (bool)GetValue(ConflictGroupVsSingleDeviceProperty); }
      set { SetValue(ConflictGroupVsSingleDeviceProperty, value); }
    }

    /// <summary>
    /// Dependency property for ConflictGroupVsSingleDevice.
    /// </summary>
    public static readonly DependencyProperty ConflictGroupVsSingleDeviceProperty = DependencyProperty.Register(
      "ConflictGroupVsSingleDevice",
      typeof(bool),
      typeof(DragAndDropButton),
      new PropertyMetadata(false));

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DragAndDropButton"/> class.
    /// </summary>
    public DragAndDropButton()
    {
      // Only Loaded is hooked in the constructor; the drag handlers are attached later, once the
      // button is in the visual tree.
      Loaded += DragAndDropButtonLoaded;
    }

    private void DragAndDropButtonLoaded(object sender, RoutedEventArgs e)
    {
      // Detaching Loaded first keeps a repeated Loaded event from attaching the drag handlers a
      // second time, which would run each handler twice per event.
      Loaded -= DragAndDropButtonLoaded;

      Unloaded += DragAndDropButtonUnloaded;

      DragEnter += DragAndDropButtonDragEnter;
      DragLeave += DragAndDropButtonDragLeave;
      Drop += DragAndDropButtonDrop;
    }

    private void DragAndDropButtonUnloaded(object sender, RoutedEventArgs e)
    {
      // Removes exactly the three drag handlers added in DragAndDropButtonLoaded, together with
      // this Unloaded handler itself.
      Unloaded -= DragAndDropButtonUnloaded;
      Loaded += DragAndDropButtonLoaded;

      DragEnter -= DragAndDropButtonDragEnter;
      DragLeave -= DragAndDropButtonDragLeave;
      Drop -= DragAndDropButtonDrop;
    }

    /// <summary>
    /// Clearing the flag on drop as well as on leave keeps the button from staying in the drag-over
    /// state once a drop ends the drag over it.
    /// </summary>
    private void DragAndDropButtonDrop(object sender, DragEventArgs e)
    {
      IsDragOver = false;
    }

    /// <summary>
    /// Set on every enter without looking at the dragged data, so any drag over the button marks
    /// it, whatever it carries.
    /// </summary>
    private void DragAndDropButtonDragEnter(object sender, DragEventArgs e)
    {
      IsDragOver = true;
    }

    private void DragAndDropButtonDragLeave(object sender, DragEventArgs e)
    {
      // Pairs with the enter handler: for example, enter sets true, leave sets false, and the
      // button returns to its normal look.
      IsDragOver = false;
    }
  }
}
