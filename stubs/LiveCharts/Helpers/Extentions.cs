// Stand-in for LiveCharts 0.9 (not served): values of any sequence as chart values.
using System.Collections.Generic;

namespace LiveCharts.Helpers
{
    public static class Extentions
    {
        public static ChartValues<T> AsChartValues<T>(this IEnumerable<T> values)
        {
            return new ChartValues<T>(values);
        }
    }
}
