// Stand-in for OxyPlot.Wpf's PlotView (OxyPlot.Wpf is not served): shows a PlotModel of the served
// OxyPlot.Core.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace OxyPlot.Wpf
{
    /* Hosts a plot model: InvalidatePlot lets the model update its axes and series from the data
       and redraws. The drawing is plain: each line series as a polyline in its colour, scaled to
       the ranges the model's horizontal and vertical axes work out from the data. */
    public class PlotView : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(PlotView),
                new FrameworkPropertyMetadata(null, (d, e) => ((PlotView)d).InvalidatePlot(true)));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public void InvalidatePlot(bool updateData = true)
        {
            if (Model != null)
            {
                ((IPlotModel)Model).Update(updateData);
            }
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            var model = Model;
            if (model == null || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            var xAxis = model.Axes.FirstOrDefault(axis => axis.IsHorizontal());
            var yAxis = model.Axes.FirstOrDefault(axis => axis.IsVertical());
            foreach (var series in model.Series.OfType<LineSeries>())
            {
                var points = series.Points;
                if (points.Count < 2)
                {
                    continue;
                }

                var minX = Minimum(xAxis, points.Min(p => p.X));
                var maxX = Maximum(xAxis, points.Max(p => p.X));
                var minY = Minimum(yAxis, points.Min(p => p.Y));
                var maxY = Maximum(yAxis, points.Max(p => p.Y));
                var color = series.Color.IsAutomatic() ? OxyColors.Black : series.Color;
                var pen = new Pen(new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B)), series.StrokeThickness);
                var geometry = new StreamGeometry();
                using (var context = geometry.Open())
                {
                    context.BeginFigure(ToScreen(points[0], minX, maxX, minY, maxY, xAxis), false, false);
                    context.PolyLineTo(points.Skip(1).Select(p => ToScreen(p, minX, maxX, minY, maxY, xAxis)).ToList(), true, false);
                }
                drawingContext.DrawGeometry(null, pen, geometry);
            }
        }

        private static double Minimum(Axis axis, double dataMinimum)
        {
            return axis != null && IsFinite(axis.ActualMinimum) ? axis.ActualMinimum : dataMinimum;
        }

        private static double Maximum(Axis axis, double dataMaximum)
        {
            return axis != null && IsFinite(axis.ActualMaximum) ? axis.ActualMaximum : dataMaximum;
        }

        private static bool IsFinite(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value) && value > double.MinValue && value < double.MaxValue;
        }

        /// <summary>
        /// A horizontal axis whose start position is past its end (a reversed axis) runs right to
        /// left.
        /// </summary>
        private Point ToScreen(DataPoint point, double minX, double maxX, double minY, double maxY, Axis xAxis)
        {
            var x = maxX > minX ? (point.X - minX) / (maxX - minX) : 0.5;
            if (xAxis != null && xAxis.StartPosition > xAxis.EndPosition)
            {
                x = 1 - x;
            }
            var y = maxY > minY ? (point.Y - minY) / (maxY - minY) : 0.5;
            return new Point(x * ActualWidth, (1 - y) * ActualHeight);
        }
    }
}
