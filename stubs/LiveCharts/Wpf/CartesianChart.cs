// Stand-in for LiveCharts.Wpf 0.9's CartesianChart (not served): instead of plotting, it lists the
// series of its SeriesCollection, each with its title and its values, which follow the series'
// observable values as they change.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LiveCharts.Defaults;

namespace LiveCharts.Wpf
{
    public class CartesianChart : ItemsControl
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart),
            new PropertyMetadata(null, (chart, e) => ((CartesianChart)chart).ItemsSource = (SeriesCollection)e.NewValue));

        public CartesianChart()
        {
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding(nameof(ISeriesView.Title)));
            var values = new FrameworkElementFactory(typeof(ItemsControl));
            values.SetBinding(ItemsSourceProperty, new Binding(nameof(ISeriesView.Values)));
            var value = new FrameworkElementFactory(typeof(TextBlock));
            // Each value is shown through its Value property, so a series of plain numbers, which
            // LiveCharts would plot, shows empty entries here; Fill and LabelPoint are not used.
            value.SetBinding(TextBlock.TextProperty, new Binding(nameof(ObservableValue.Value)));
            value.SetValue(MarginProperty, new Thickness(0, 0, 8, 0));
            values.SetValue(ItemTemplateProperty, new DataTemplate { VisualTree = value });
            values.SetValue(ItemsPanelProperty, new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel))));
            var series = new FrameworkElementFactory(typeof(StackPanel));
            series.AppendChild(title);
            series.AppendChild(values);
            ItemTemplate = new DataTemplate { VisualTree = series };
        }

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }
    }
}
