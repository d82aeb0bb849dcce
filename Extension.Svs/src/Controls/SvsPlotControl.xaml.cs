/*
 * Draws a set of line series against a time axis and highlights one of them. Both dependency
 * properties share one callback: it restyles every series, adds an opaque overlay of the selected
 * series, copies the collection into the plot model, sets the time axis limits and redraws. The
 * callback runs only when a property value is replaced, so adding points or series to the existing
 * collection does not redraw by itself. InitializeModel must run before any callback, because the
 * callback looks up the time axis that it creates.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace lanleLor.Svs.Controls
{
    /// <summary>
    ///     Interaktionslogik für SvsPlotControl.xaml
    /// </summary>
    public partial class SvsPlotControl : UserControl
    {
        /// <summary>
        /// Marks the highlight overlay, so a later call can find and drop it.
        /// </summary>
        private static readonly object OverlayTag = new object();

        /// <summary>
        /// Replacing the collection object triggers a full restyle and redraw.
        /// </summary>
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register("Series", typeof (ObservableCollection<LineSeries>), typeof (SvsPlotControl),
                new UIPropertyMetadata(null, OnSeriesChanged));

        /// <summary>
        /// -1 means no highlighted series, and any value outside the collection's index range is
        /// handled the same way.
        /// </summary>
        public static readonly DependencyProperty SelectedLineProperty =
            DependencyProperty.Register("SelectedLine", typeof (int), typeof (SvsPlotControl),
                new UIPropertyMetadata(-1, OnSeriesChanged));

        public SvsPlotControl()
        {
            InitializeComponent();
            InitializeModel();
        }

        public ObservableCollection<LineSeries> Series
        {
            get { return (ObservableCollection<LineSeries>) GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public int SelectedLine
        {
            get { return (int) GetValue(SelectedLineProperty); }
            set { SetValue(SelectedLineProperty, value); }
        }

        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as SvsPlotControl;
            if (ctrl == null || ctrl.Series == null)
            {
                return;
            }

            ObservableCollection<LineSeries> series = ctrl.Series;
            int selected = ctrl.SelectedLine;

            // An overlay added by an earlier call carries OverlayTag; it is dropped here before the
            // series are restyled.
            for (int i = series.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(series[i].Tag, OverlayTag))
                {
                    series.RemoveAt(i);
                }
            }

            // Every series with a color gets the faded base style: plus markers, an opaque marker
            // stroke and a line at alpha 159.
            foreach (LineSeries lineSeries in series.Where(lineSeries => lineSeries.Color != null))
            {
                lineSeries.MarkerType = MarkerType.Plus;
                lineSeries.MarkerSize = 3;
                lineSeries.MarkerStroke = GetOxyColorCopy(lineSeries.Color, 239);
                lineSeries.MarkerStroke = OxyColor.FromAColor(255, lineSeries.MarkerStroke);
                lineSeries.StrokeThickness = 2;
                lineSeries.Color = OxyColor.FromAColor(159, lineSeries.Color);
            }

            // The highlight needs a valid index and a selected series that already has points.
            if (selected < series.Count && selected >= 0 && series[selected].Points.Any())
            {
                OxyColor color = series[selected].Color;

                var selectedSeries = new LineSeries
                {
                    Tag = OverlayTag,
                    StrokeThickness = 3.2,
                    Color = GetOxyColorCopy(color, 255),
                    MarkerType = MarkerType.Plus,
                    MarkerSize = 3.5,
                    MarkerStroke = GetOxyColorCopy(color, 255)
                };

                // The overlay gets the selected series' points, so it draws the same points thicker
                // and fully opaque on top.
                selectedSeries.Points.AddRange(series[selected].Points);
                series.Add(selectedSeries);
                // The series under the overlay is set to alpha 175, slightly stronger than the 159
                // of the others.
                series[selected].Color = OxyColor.FromAColor(175, series[selected].Color);
            }

            // The plot model holds the same series objects.
            ctrl.plot.Model.Series.Clear();
            foreach (var lineSeries in series)
            {
                ctrl.plot.Model.Series.Add(lineSeries);
            }
            SetMinAndMax(ctrl, series);
            ctrl.plot.InvalidatePlot(true);
        }

        private static void SetMinAndMax(SvsPlotControl ctrl, System.Collections.Generic.IEnumerable<LineSeries> series)
        {
            // First() throws if there is no DateTimeAxis; InitializeModel adds one.
            var axis = ctrl.plot.Model.Axes.OfType<DateTimeAxis>().First();

            LineSeries firstSeriesWithValues = series.FirstOrDefault(i => i.Points.Any());
            if (firstSeriesWithValues == null)
            {
                return;
            }

            DataPoint firstPoint = firstSeriesWithValues.Points.First();
            DataPoint lastPoint = firstSeriesWithValues.Points.Last();
            // The limits come from the first series that has points, widened by one minute on each
            // side: a last point at 12:00:00 gives a minimum of 11:59:00, and a first point at
            // 12:05:00 gives a maximum of 12:06:00.
            axis.AbsoluteMinimum = DateTimeAxis.ToDouble(DateTimeAxis.ToDateTime(lastPoint.X) - System.TimeSpan.FromMinutes(1.0));
            axis.AbsoluteMaximum = DateTimeAxis.ToDouble(DateTimeAxis.ToDateTime(firstPoint.X) + System.TimeSpan.FromMinutes(1.0));
        }

        /// <summary>
        /// Builds a new color with the given alpha, so later alpha changes to the copy leave the
        /// source color untouched.
        /// </summary>
        private static OxyColor GetOxyColorCopy(OxyColor color, byte opacity)
        {
            return OxyColor.FromArgb(opacity, color.R, color.G, color.B);
        }

        public void InitializeModel()
        {
            // The value axis is pinned to the range 0 to 255, with zoom turned off.
            var yAxis = new LinearAxis { MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, AbsoluteMaximum = 255, AbsoluteMinimum = 0, MaximumPadding = 0.03, MinimumPadding = 0.03, IsZoomEnabled = false };
            // StartPosition 1 and EndPosition 0 reverse the time axis, so earlier times appear on
            // the right; labels show hours, minutes and seconds at minute intervals.
            var xAxis = new DateTimeAxis { Position = AxisPosition.Bottom, StringFormat = "H:mm:ss", EndPosition = 0, StartPosition = 1, MaximumPadding = 0.01, MinimumPadding = 0.01, IntervalType = DateTimeIntervalType.Minutes };
            var plotModel = new PlotModel { PlotAreaBorderThickness = new OxyThickness(0), PlotAreaBackground = OxyColors.Transparent, PlotMargins = new OxyThickness(25, 0, 8, 0) };
            plotModel.Axes.Add(yAxis);
            plotModel.Axes.Add(xAxis);

            this.plot.Model = plotModel;
        }
    }
}
