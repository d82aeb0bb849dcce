/*
 * Provides an attached CaretIndex property that keeps a TextBox caret and a bindable integer in
 * step in both directions. Setting the property moves the caret and hooks SelectionChanged, and
 * each later selection change writes the caret back into the property.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls.PhysicalAddress
{
  public static class TextBoxHelper
  {
    /// <summary>
    /// WPF runs CaretIndexChanged only when the value changes, so the selection handler is hooked
    /// once a value other than the default 0 is set.
    /// </summary>
    public static readonly DependencyProperty CaretIndexProperty = DependencyProperty.RegisterAttached("CaretIndex" , typeof(int) , typeof(TextBoxHelper), new PropertyMetadata(0, CaretIndexChanged));

    public static int GetCaretIndex(DependencyObject obj)
    {
      return (int)obj.GetValue(CaretIndexProperty);
    }

    public static void SetCaretIndex(DependencyObject obj , int value)
    {
      obj.SetValue(CaretIndexProperty , value);
    }

    public static void CaretIndexChanged(DependencyObject d , DependencyPropertyChangedEventArgs e)
    {
      var textBox = d as TextBox;
      if (textBox == null)
      {
        return;
      }

      if (e.NewValue != null)
      {
        // Removing before adding keeps at most one copy of the handler, however often the value
        // changes.
        textBox.SelectionChanged -= textBox_SelectionChanged;
        textBox.SelectionChanged += textBox_SelectionChanged;
      }
      else if (e.OldValue != null && e.NewValue == null)
      {
        textBox.SelectionChanged -= textBox_SelectionChanged;
      }

      var newValue = e.NewValue as int?;
      if (newValue.HasValue)
      {
        // Skipping an equal value ends the round trip when the selection handler writes the caret
        // back.
        if (newValue != textBox.CaretIndex)
        {
          textBox.CaretIndex = newValue.Value;
        }
      }
    }

    private static void textBox_SelectionChanged(object sender , RoutedEventArgs e)
    {
      var textBox = sender as TextBox;
      if (textBox != null)
      {
        SetCaretIndex(textBox , textBox.CaretIndex);
      }
    }
  }
}
