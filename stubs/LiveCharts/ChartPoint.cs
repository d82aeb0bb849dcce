// Stand-in for LiveCharts 0.9 (not served): one point of a series, as a label gets it.
namespace LiveCharts
{
    public class ChartPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public object Instance { get; set; }

        public int Key { get; set; }
    }
}
