// Stand-in for LiveCharts 0.9 (not served): the series a chart shows.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public interface ISeriesView
    {
        string Title { get; set; }

        IChartValues Values { get; set; }
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
