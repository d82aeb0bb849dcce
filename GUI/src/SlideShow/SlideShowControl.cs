/*
 * Steps through a sequence of slide items with Previous and Next commands and publishes the shown
 * item through the CurrentItem dependency property. A private index tracks the position; it starts
 * at -1, so the first Next shows item 0, and replacing SlideShowItems sets it back to -1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using lanleLor.Base;

namespace lanleLor.GUI.Controls.SlideShow
{
  public partial class SlideShowControl
    : UserControl
  {
    public ICommand Previous { get; private set; }
    public ICommand Next { get; private set; }

    public IEnumerable<ISlideShowItem> SlideShowItems
    {
      get { return (IEnumerable<ISlideShowItem>)GetValue(SlideShowItemsProperty); }
      set { SetValue(SlideShowItemsProperty, value); }
    }

    public ISlideShowItem CurrentItem
    {
      get { return (ISlideShowItem)GetValue(CurrentItemProperty); }
      set { SetValue(CurrentItemProperty, value); }
    }

    public static readonly DependencyProperty SlideShowItemsProperty = DependencyProperty.Register("SlideShowItems" , typeof(IEnumerable<ISlideShowItem>) , typeof(SlideShowControl) , new PropertyMetadata(null, OnSlideShowItemsChanged));

    private static void OnSlideShowItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((SlideShowControl)d)._currentItemIndex = -1;
    }
    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem" , typeof(ISlideShowItem) , typeof(SlideShowControl) , new PropertyMetadata(null));

    private int _currentItemIndex = -1;

    public SlideShowControl()
    {
      // These command properties raise no change notification, so they are assigned before
      // InitializeComponent and already hold values when the markup is loaded.
      Previous = new DelegateBasedCommand(
        () =>
      {
        if (CanGoToPrevious())
        {
          // The pre-decrement moves the index before ElementAt reads it, so the index and
          // CurrentItem stay in step.
          CurrentItem = SlideShowItems.ElementAt(--_currentItemIndex);
        }
      });

      Next = new DelegateBasedCommand(
        () =>
      {
        if (CanGoToNext())
        {
          CurrentItem = SlideShowItems.ElementAt(++_currentItemIndex);
        }
      });
      InitializeComponent();
    }

    private bool CanGoToNext()
    {
      // With three items and index 2, the check 3 < 3 fails and Next does nothing.
      if (SlideShowItems != null && _currentItemIndex + 1 < SlideShowItems.Count())
      {
        return true;
      }
      return false;
    }

    private bool CanGoToPrevious()
    {
      if (SlideShowItems == null || !SlideShowItems.Any())
      {
        return false;
      }
      // At index 0, or at the initial -1, there is no earlier item to show.
      if (_currentItemIndex <= 0)
      {
        return false;
      }
      return true;
    }
  }
}
