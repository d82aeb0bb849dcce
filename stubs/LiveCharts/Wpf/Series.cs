// Stand-in for LiveCharts.Wpf 0.9 (not served): a series with its title, values, colour and labels.
using System;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public abstract class Series : ISeriesView
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }

        public Brush Fill { get; set; }

        public Func<ChartPoint, string> LabelPoint { get; set; }
    }

    public class PieSeries : Series
    {
    }

    public class ColumnSeries : Series
    {
    }

    public class StepLineSeries : Series
    {
    }
}
