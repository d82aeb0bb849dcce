// Stand-in for the Extended WPF Toolkit (Microsoft.Windows.Controls), which is not served.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Microsoft.Windows.Controls
{
    /* Shows its content; while IsBusy, the content is disabled and BusyContent is shown over it. */
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(BusyIndicator), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(BusyIndicator), new FrameworkPropertyMetadata("Please wait..."));

        public BusyIndicator()
        {
            Template = CreateTemplate();
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(IsBusy))
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new NotConverter()
            });
            grid.AppendChild(content);

            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            overlay.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(IsBusy))
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });

            var busyContent = new FrameworkElementFactory(typeof(ContentPresenter));
            busyContent.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            busyContent.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            busyContent.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(BusyContent))
            {
                RelativeSource = RelativeSource.TemplatedParent
            });
            overlay.AppendChild(busyContent);
            grid.AppendChild(overlay);

            return new ControlTemplate(typeof(BusyIndicator)) { VisualTree = grid };
        }

        private class NotConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }
        }
    }
}
