// Stand-in for the Extended WPF Toolkit (Microsoft.Windows.Controls), which is not served.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Windows.Controls
{
    /* Shows its content beside an up and a down button; each click spins once. */
    public class ButtonSpinner : Spinner
    {
        private const string IncreaseButtonName = "PART_IncreaseButton";
        private const string DecreaseButtonName = "PART_DecreaseButton";

        private ButtonBase _increaseButton;
        private ButtonBase _decreaseButton;

        public ButtonSpinner()
        {
            Template = CreateTemplate();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_increaseButton != null)
                _increaseButton.Click -= IncreaseButtonClick;
            if (_decreaseButton != null)
                _decreaseButton.Click -= DecreaseButtonClick;

            _increaseButton = GetTemplateChild(IncreaseButtonName) as ButtonBase;
            _decreaseButton = GetTemplateChild(DecreaseButtonName) as ButtonBase;

            if (_increaseButton != null)
                _increaseButton.Click += IncreaseButtonClick;
            if (_decreaseButton != null)
                _decreaseButton.Click += DecreaseButtonClick;
        }

        private void IncreaseButtonClick(object sender, RoutedEventArgs e)
        {
            OnSpin(new SpinEventArgs(SpinDirection.Increase));
        }

        private void DecreaseButtonClick(object sender, RoutedEventArgs e)
        {
            OnSpin(new SpinEventArgs(SpinDirection.Decrease));
        }

        private static ControlTemplate CreateTemplate()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var contentColumn = new FrameworkElementFactory(typeof(ColumnDefinition));
            var buttonsColumn = new FrameworkElementFactory(typeof(ColumnDefinition));
            buttonsColumn.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);
            grid.AppendChild(contentColumn);
            grid.AppendChild(buttonsColumn);

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(Grid.ColumnProperty, 0);
            grid.AppendChild(content);

            var buttons = new FrameworkElementFactory(typeof(UniformGrid));
            buttons.SetValue(Grid.ColumnProperty, 1);
            buttons.SetValue(UniformGrid.ColumnsProperty, 1);
            buttons.AppendChild(CreateButton(IncreaseButtonName, "\u25B2"));
            buttons.AppendChild(CreateButton(DecreaseButtonName, "\u25BC"));
            grid.AppendChild(buttons);

            return new ControlTemplate(typeof(ButtonSpinner)) { VisualTree = grid };
        }

        private static FrameworkElementFactory CreateButton(string name, string glyph)
        {
            var button = new FrameworkElementFactory(typeof(RepeatButton), name);
            button.SetValue(ContentControl.ContentProperty, glyph);
            button.SetValue(Control.FontSizeProperty, 7.0);
            button.SetValue(Control.PaddingProperty, new Thickness(3, 0, 3, 0));
            button.SetValue(UIElement.FocusableProperty, false);
            return button;
        }
    }
}
