/*
 * Base for a numeric up-down control that shows a value of type T, with an optional unit, in a
 * named TextBox and changes it through a named Spinner, the arrow keys, the mouse wheel or typed
 * text. Subclasses supply parsing and the step operations. Every change to Value is clamped to
 * Minimum and Maximum in OnValueChanged, which also rewrites the text. Input handlers are hooked
 * on Loaded and unhooked on Unloaded, and Unloaded re-arms Loaded so the control can be loaded
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Windows.Controls;
using System;

namespace lanleLor.GUI.Controls
{
  public abstract class UpDownBase<T>
    : UserControl where T : struct , IComparable
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(UpDownBase<T>), new FrameworkPropertyMetadata(default(T), OnValueChanged));
    public static readonly DependencyProperty UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(UpDownBase<T>), new PropertyMetadata(null, OnUnitChanged));

    public T Value
    {
      get { return (T)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    public string Unit
    {
      get { return (string)GetValue(UnitProperty); }
      set { SetValue(UnitProperty, value); }
    }

    /// <summary>
    /// These are plain properties that start at default(T), so until both are set every Value is
    /// clamped to default(T).
    /// </summary>
    public T Minimum { get; set; }
    public T Maximum { get; set; }

    private TextBox _textBox;
    [System.ComponentModel.Localizable(false)]
    public TextBox TextBox { get { return _textBox ?? (_textBox = (TextBox)FindName("textBox")); } }

    private Spinner _spinner;
    [System.ComponentModel.Localizable(false)]
    public Spinner Spinner { get { return _spinner ?? (_spinner = (Spinner)FindName("spinner")); } }

    protected UpDownBase()
    {
      Loaded += IntegerUpDownLoaded;
      Unloaded += IntegerUpDownUnloaded;
    }

    static private void OnValueChanged(DependencyObject source , DependencyPropertyChangedEventArgs e)
    {
      var updown = source as UpDownBase<T>;
      if (updown == null)
      {
        return;
      }

      if (updown.Value.CompareTo(updown.Minimum) < 0)
      {
        // Setting Value again re-enters this callback, which writes the clamped text, and the
        // outer call then writes the same text once more. With Maximum 10, setting 15 ends with
        // Value 10 and the text "10".
        updown.Value = updown.Minimum;
      }
      if (updown.Value.CompareTo(updown.Maximum) > 0)
      {
        updown.Value = updown.Maximum;
      }

      updown.TextBox.Text = updown.ToString(updown.Value);
    }

    public static void OnUnitChanged(DependencyObject source , DependencyPropertyChangedEventArgs args)
    {
      if (args.Property.Name != UnitProperty.Name)
      {
        return;
      }
      var updown = source as UpDownBase<T>;
      if (updown == null)
      {
        return;
      }

      updown.TextBox.Text = updown.ToString(updown.Value);
    }

    protected virtual string ToString(T value)
    {
      // With Unit "ms" and a value of 250, this shows "250 ms".
      return string.IsNullOrEmpty(Unit) ? value.ToString() : $"{value} {Unit}";
    }

    private void IntegerUpDownLostFocus(object sender , RoutedEventArgs e)
    {
      var text = TextBox.Text;
      if (!string.IsNullOrEmpty(Unit))
      {
        // Removes the unit text wherever it occurs, so "250 ms" becomes "250" before parsing.
        text = text.Replace(Unit , string.Empty).Trim();
      }

      T newValue;
      // Unparseable or out-of-range input is discarded rather than clamped, and the text is then
      // reset to the current Value.
      if (TryParse(text , out newValue)
          && newValue.CompareTo(Minimum) >= 0
          && newValue.CompareTo(Maximum) <= 0)
      {
        Value = newValue;
      }

      TextBox.Text = ToString(Value);
    }

    public abstract bool TryParse(string input , out T output);

    private void IntegerUpDownKeyDown(object sender , KeyEventArgs e)
    {
      if (e.Key == Key.Down)
      {
        ButtonSpinnerSpin(Spinner , new SpinEventArgs(SpinDirection.Decrease));
      }
      if (e.Key == Key.Up)
      {
        ButtonSpinnerSpin(Spinner , new SpinEventArgs(SpinDirection.Increase));
      }
    }

    private void IntegerUpDownMouseWheel(object sender , MouseWheelEventArgs e)
    {
      if (!TextBox.IsFocused)
      {
        TextBox.Focus();
      }

      // A positive Delta steps up, and marking the event handled stops the wheel from also
      // reaching parent elements.
      ButtonSpinnerSpin(Spinner , new SpinEventArgs(e.Delta > 0 ? SpinDirection.Increase : SpinDirection.Decrease));
      e.Handled = true;
    }

    public abstract T IncrementValue(T input);

    public abstract T DecrementValue(T input);

    private void ButtonSpinnerSpin(object sender , SpinEventArgs e)
    {
      // Subclasses only compute the next value; the Value callback then clamps it and refreshes
      // the text.
      Value = e.Direction == SpinDirection.Increase ? IncrementValue(Value) : DecrementValue(Value);
    }

    private void UpDownBaseGotFocus(object sender , RoutedEventArgs e)
    {
      OnGotFocusEvent();
    }

    protected virtual void OnGotFocusEvent()
    {

    }
    #region Event Handlers

    private void IntegerUpDownUnloaded(object sender , RoutedEventArgs e)
    {
      MouseWheel -= IntegerUpDownMouseWheel;
      TextBox.KeyDown -= IntegerUpDownKeyDown;
      PreviewKeyDown -= IntegerUpDownKeyDown;
      LostFocus -= IntegerUpDownLostFocus;
      GotFocus -= UpDownBaseGotFocus;
      Spinner.Spin -= ButtonSpinnerSpin;
      // Re-attaching Loaded lets the next load hook the handlers again; because the Loaded handler
      // removes itself each time, the handlers are hooked once per load.
      Loaded += IntegerUpDownLoaded;
    }

    private void IntegerUpDownLoaded(object sender , RoutedEventArgs e)
    {
      Loaded -= IntegerUpDownLoaded;
      MouseWheel += IntegerUpDownMouseWheel;
      TextBox.KeyDown += IntegerUpDownKeyDown;
      PreviewKeyDown += IntegerUpDownKeyDown;
      LostFocus += IntegerUpDownLostFocus;
      GotFocus += UpDownBaseGotFocus;
      Spinner.Spin += ButtonSpinnerSpin;
    }

    #endregion Event Handlers
  }
}
