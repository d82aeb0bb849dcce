/*
 * Draws a connector between two other elements, Start and End, onto this control's own surface
 * during OnRender. Both ends are located in ParentContainer's coordinate space, and the path is
 * either one cubic curve with optional arrowheads or a right-angled polyline. Changes to the
 * start, end, thickness, brush, dash, line mode, arrow or anchor setting invalidate the visual,
 * which schedules a fresh OnRender. Setting Start or End also hooks that element's MouseEnter and
 * MouseLeave events, so that hovering over either end can multiply Thickness and leaving divides
 * it back, which in turn forces a redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for Bezier.xaml
    /// </summary>
    public partial class Bezier : UserControl
    {
        /// <summary>
        /// Mouse enter multiplies Thickness by this and mouse leave divides by it, so the default
        /// thickness of 2 becomes 6 while the pointer is over an end and returns to 2 afterwards.
        /// </summary>
        private const double OnFocusBezierThicknessIncreaseFactor = 3;

        /// <summary>
        /// Rebuilt from the current properties at the start of every Draw and only used within that
        /// call.
        /// </summary>
        private Pen _pen;

        private MouseEventHandler _startMouseEnter, _startMouseLeave, _endMouseEnter, _endMouseLeave;

        private bool _thicknessIncreased;

        #region DependencyProperties

        /// <summary>
        /// The change callbacks on Start and End do more than redraw: each newly assigned element
        /// gets hover handlers that adjust Thickness.
        /// </summary>
        public static readonly DependencyProperty StartProperty = DependencyProperty.Register("Start", typeof(FrameworkElement), typeof(Bezier), new PropertyMetadata(null, StartChanged));
        public static readonly DependencyProperty EndProperty = DependencyProperty.Register("End", typeof(FrameworkElement), typeof(Bezier), new PropertyMetadata(null, EndChanged));
        /// <summary>
        /// No change callback is registered. Draw measures both ends relative to this element via
        /// TransformToAncestor, so it must be a visual ancestor of Start and End.
        /// </summary>
        public static readonly DependencyProperty ParentContainerProperty = DependencyProperty.Register("ParentContainer", typeof(FrameworkElement), typeof(Bezier), new UIPropertyMetadata(null));

        /// <summary>
        /// Default of 2 device-independent units. Every change, including the hover scaling, goes
        /// through RenderOptionsChanged and redraws.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness",
                                                                                                  typeof(double),
                                                                                                  typeof(Bezier),
                                                                                                  new PropertyMetadata(2.0,
                                                                                                                       RenderOptionsChanged));

        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register("Brush",
                                                                                              typeof(Brush),
                                                                                              typeof(Bezier),
                                                                                              new PropertyMetadata(Brushes.DarkGray,
                                                                                                                   RenderOptionsChanged));

        /// <summary>
        /// Draw reads this to choose between the curved builder and the right-angled builder. The
        /// curve is the default.
        /// </summary>
        public static readonly DependencyProperty LineModeProperty = DependencyProperty.Register("LineMode",
                                                                                                 typeof(LineMode),
                                                                                                 typeof(Bezier),
                                                                                                 new PropertyMetadata(LineMode.PolyBezier, RenderOptionsChanged));

        public static readonly DependencyProperty UseDashedLineProperty = DependencyProperty.Register("UseDashedLine",
                                                                                                      typeof(bool),
                                                                                                      typeof(Bezier),
                                                                                                      new PropertyMetadata(false, RenderOptionsChanged));

        /// <summary>
        /// The hover handlers read this each time they fire, not when they are attached, so
        /// switching it on later also affects elements that were hooked earlier.
        /// </summary>
        public static readonly DependencyProperty IncreaseThicknessOnInputFocusProperty = DependencyProperty.Register("IncreaseThicknessOnInputFocus",
                                                                                                                      typeof(bool),
                                                                                                                      typeof(Bezier),
                                                                                                                      new PropertyMetadata(false));

        /// <summary>
        /// Only the curved mode adds arrowhead segments. In Draw, any value other than None on
        /// either end also switches both line caps to Flat, in both modes.
        /// </summary>
        public static readonly DependencyProperty StartArrowModeProperty = DependencyProperty.Register("StartArrowMode",
                                                                                                      typeof(ArrowMode),
                                                                                                      typeof(Bezier),
                                                                                                      new PropertyMetadata(ArrowMode.None, RenderOptionsChanged));

        public static readonly DependencyProperty EndArrowModeProperty = DependencyProperty.Register("EndArrowMode",
                                                                                                    typeof(ArrowMode),
                                                                                                    typeof(Bezier),
                                                                                                    new PropertyMetadata(ArrowMode.None, RenderOptionsChanged));

        /// <summary>
        /// Sets which edge midpoint of Start the line leaves from. In polyline mode it also sets
        /// the direction of the first 10-unit stub.
        /// </summary>
        public static readonly DependencyProperty StartAnchorProperty = DependencyProperty.Register("StartAnchor",
                                                                                                    typeof(Anchor),
                                                                                                    typeof(Bezier),
                                                                                                    new PropertyMetadata(Anchor.Top, RenderOptionsChanged));

        public static readonly DependencyProperty EndAnchorProperty = DependencyProperty.Register("EndAnchor",
                                                                                                  typeof(Anchor),
                                                                                                  typeof(Bezier),
                                                                                                  new PropertyMetadata(Anchor.Top, RenderOptionsChanged));

        #endregion

        #region Properties

        public Anchor EndAnchor
        {
            get { return (Anchor)GetValue(EndAnchorProperty); }
            set { SetValue(EndAnchorProperty, value); }
        }

        public Anchor StartAnchor
        {
            get { return (Anchor)GetValue(StartAnchorProperty); }
            set { SetValue(StartAnchorProperty, value); }
        }

        public ArrowMode StartArrowMode
        {
            get { return (ArrowMode)GetValue(StartArrowModeProperty); }
            set { SetValue(StartArrowModeProperty, value); }
        }

        public ArrowMode EndArrowMode
        {
            get { return (ArrowMode)GetValue(EndArrowModeProperty); }
            set { SetValue(EndArrowModeProperty, value); }
        }

        public bool IncreaseThicknessOnInputFocus
        {
            get { return (bool)GetValue(IncreaseThicknessOnInputFocusProperty); }
            set { SetValue(IncreaseThicknessOnInputFocusProperty, value); }
        }

        public bool UseDashedLine
        {
            get { return (bool)GetValue(UseDashedLineProperty); }
            set { SetValue(UseDashedLineProperty, value); }
        }

        public LineMode LineMode
        {
            get { return (LineMode)GetValue(LineModeProperty); }
            set { SetValue(LineModeProperty, value); }
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        public FrameworkElement Start
        {
            get { return (FrameworkElement)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        public FrameworkElement End
        {
            get { return (FrameworkElement)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }

        public FrameworkElement ParentContainer
        {
            get { return (FrameworkElement)GetValue(ParentContainerProperty); }
            set { SetValue(ParentContainerProperty, value); }
        }

        #endregion

        #region Constractors
        public Bezier()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties events

        /// <summary>
        /// Redraws first, so assigning null still repaints. Once Start is null, OnRender returns
        /// before drawing, which clears the line.
        /// </summary>
        public static void StartChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((Bezier)sender).InvalidateVisual();

            var oldStart = args.OldValue as FrameworkElement;
            if (oldStart != null)
            {
                oldStart.MouseEnter -= ((Bezier)sender)._startMouseEnter;
                oldStart.MouseLeave -= ((Bezier)sender)._startMouseLeave;
            }

            if (args.NewValue == null || !(args.NewValue is FrameworkElement))
                return;

            ((FrameworkElement)args.NewValue).MouseEnter += ((Bezier)sender)._startMouseEnter = (s, a) =>
                                                            {
                                                                // Sender is the Bezier whose Start changed. The
                                                                // lambda captures it, so the handler always adjusts
                                                                // this connector, not the element raising the event.
                                                                var bezier = (Bezier)sender;

                                                                // exit when bezier does not want to react to focus
                                                                if (!bezier.IncreaseThicknessOnInputFocus || bezier._thicknessIncreased)
                                                                    return;

                                                                // Writing Thickness runs RenderOptionsChanged, which
                                                                // redraws with the wider pen.
                                                                bezier.Thickness *= OnFocusBezierThicknessIncreaseFactor;
                                                                bezier._thicknessIncreased = true;
                                                            };
            ((FrameworkElement)args.NewValue).MouseLeave += ((Bezier)sender)._startMouseLeave = (s, a) =>
                                                            {
                                                                var bezier = (Bezier)sender;

                                                                // exit when thickness was not increased on enter
                                                                if (!bezier._thicknessIncreased)
                                                                    return;

                                                                // Undoes the multiplication from MouseEnter, for
                                                                // example 6 back to 2.
                                                                bezier.Thickness /= OnFocusBezierThicknessIncreaseFactor;
                                                                bezier._thicknessIncreased = false;
                                                            };
        }

        /// <summary>
        /// Mirrors StartChanged for the End element, so hovering over either end has the same
        /// effect on Thickness.
        /// </summary>
        public static void EndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((Bezier)sender).InvalidateVisual();

            var oldEnd = args.OldValue as FrameworkElement;
            if (oldEnd != null)
            {
                oldEnd.MouseEnter -= ((Bezier)sender)._endMouseEnter;
                oldEnd.MouseLeave -= ((Bezier)sender)._endMouseLeave;
            }

            if (args.NewValue == null || !(args.NewValue is FrameworkElement))
                return;

            ((FrameworkElement)args.NewValue).MouseEnter += ((Bezier)sender)._endMouseEnter = (s, a) =>
                                                            {
                                                                var bezier = (Bezier)sender;

                                                                // exit when bezier does not want to react to focus
                                                                if (!bezier.IncreaseThicknessOnInputFocus || bezier._thicknessIncreased)
                                                                    return;

                                                                bezier.Thickness *= OnFocusBezierThicknessIncreaseFactor;
                                                                bezier._thicknessIncreased = true;
                                                            };
            ((FrameworkElement)args.NewValue).MouseLeave += ((Bezier)sender)._endMouseLeave = (s, a) =>
                                                            {
                                                                var bezier = (Bezier)sender;

                                                                // exit when thickness was not increased on enter
                                                                if (!bezier._thicknessIncreased)
                                                                    return;

                                                                bezier.Thickness /= OnFocusBezierThicknessIncreaseFactor;
                                                                bezier._thicknessIncreased = false;
                                                            };
        }

        /// <summary>
        /// Shared callback for the properties that change only how the line is drawn. It just
        /// schedules a fresh OnRender.
        /// </summary>
        private static void RenderOptionsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((Bezier)sender).InvalidateVisual();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new pen from Brush and Thickness on every draw. WPF measures dash lengths and
        /// offset in multiples of the pen thickness, so at thickness 2 a 4.0 dash entry spans 8
        /// units.
        /// </summary>
        private Pen GetPen()
        {
            var pen = new Pen(Brush, Thickness);
            if (UseDashedLine)
                pen.DashStyle = new DashStyle(new[] { 4.0 }, 16);
            return pen;
        }

        /// <summary>
        /// Draws nothing until Start, End and ParentContainer are all set, because GetAnchorPoint
        /// needs all three.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (End == null || Start == null || ParentContainer == null)
                return;

            Draw(drawingContext);

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Continues the figure from the current point to a small closed triangle whose tip is 1
        /// unit left of x. For x=100, y=50 the outline runs (99,50), (96,48), (96,52) and back to
        /// (99,50). The figure's current point therefore ends at the tip.
        /// </summary>
        private PolyLineSegment GetRightPointingArrow(double x, double y)
        {
            return new PolyLineSegment
            {
                Points = new PointCollection
                {
                    new Point(x - 1, y),
                    new Point(x - 4, y - 2),
                    new Point(x - 4, y + 2),
                    new Point(x - 1, y)
                }
            };
        }

        /// <summary>
        /// Continues the figure with a small closed triangle whose tip is 2 units right of x and
        /// whose base is at x+5. For x=0, y=50 the outline runs (2,50), (5,48), (5,52) and back to
        /// (2,50).
        /// </summary>
        private PolyLineSegment GetLeftPointingArrow(double x, double y)
        {
            return new PolyLineSegment
            {
                Points = new PointCollection
                {
                    new Point(x + 2, y),
                    new Point(x + 5, y - 2),
                    new Point(x + 5, y + 2),
                    new Point(x + 2, y)
                }
            };
        }

        /// <summary>
        /// Builds one cubic curve and optional arrowheads. The segments join in order, each
        /// starting where the previous one ended, so an arrowhead at the start shifts where the
        /// curve begins.
        /// </summary>
        private PathSegmentCollection GetPolyBezierPathSegment(double startX, double startY, double endX, double endY)
        {
            // The two control points sit 25 units right of the start and 25 units left of the end.
            // The curve therefore leaves the start heading right and reaches the end heading
            // right. It stops 1 unit short of endX, where a right-pointing arrow's tip is placed.
            var bezierPoints = new PointCollection
                               {
                                   new Point(startX + 25, startY),
                                   new Point(endX - 25, endY),
                                   new Point(endX - 1, endY)
                               };

            var segments = new PathSegmentCollection();
            // The start arrow has to come before the curve, and the end arrow after it, because
            // each segment continues from the previous segment's last point.
            if (this.StartArrowMode == ArrowMode.ToLeft)
                segments.Add(GetLeftPointingArrow(startX, startY));
            else if (this.StartArrowMode == ArrowMode.ToRight)
                segments.Add(GetRightPointingArrow(startX, startY));
            segments.Add(new PolyBezierSegment { Points = bezierPoints });
            if (this.EndArrowMode == ArrowMode.ToLeft)
                segments.Add(GetLeftPointingArrow(endX, endY));
            else if (this.EndArrowMode == ArrowMode.ToRight)
                segments.Add(GetRightPointingArrow(endX, endY));

            return segments;
        }

        /// <summary>
        /// Builds a five-point right-angled route with no arrowheads: a 10-unit stub out of the
        /// start edge, one corner, a 10-unit stub into the end edge, then the end point.
        /// </summary>
        private PathSegmentCollection GetPolyLineSegment(double startX, double startY, double endX, double endY, Anchor startAnchor, Anchor endAnchor)
        {

            var midStartX = startX;
            var midStartY = startY;
            var midEndX = endX;
            var midEndY = endY;

            // Moves the first bend 10 units outward from the start edge in the anchor's direction.
            // For a Right anchor at (0,0), the stub ends at (10,0).
            if (startAnchor == Anchor.Left)
            {
                midStartX -= 10;
            }
            else if (startAnchor == Anchor.Right)
            {
                midStartX += 10;
            }
            else if (startAnchor == Anchor.Top)
            {
                midStartY -= 10;
            }
            else if (startAnchor == Anchor.Bottom)
            {
                midStartY += 10;
            }

            Point corner = default(Point);

            // The corner joins the two stubs. Left or Right end anchors take the end stub's X and
            // the start stub's Y; Top or Bottom take the start stub's X and the end stub's Y. For
            // example, start (0,0) Right and end (100,50) Top give stubs (10,0) and (100,40), and
            // the corner is (10,40).
            if (endAnchor == Anchor.Left)
            {
                midEndX -= 10;
                corner.X = midEndX;
                corner.Y = midStartY;

            }
            else if (endAnchor == Anchor.Right)
            {
                midEndX += 10;
                corner.X = midEndX;
                corner.Y = midStartY;
            }
            else if (endAnchor == Anchor.Bottom)
            {
                midEndY += 10;
                corner.X = midStartX;
                corner.Y = midEndY;
            }
            else if (endAnchor == Anchor.Top)
            {
                midEndY -= 10;

                corner.X = midStartX;
                corner.Y = midEndY;
            }

            // The route in drawing order. The figure's StartPoint repeats the first point, so the
            // first leg has zero length unless Draw snapped the start coordinates.
            var points = new PointCollection
                            {
                                new Point(startX, startY),
                                new Point(midStartX, midStartY),
                                corner,
                                new Point(midEndX, midEndY),
                                new Point(endX, endY),
                            };

            // IsSmoothJoin makes WPF join the legs with the pen's line join, so the corners are
            // drawn as connected turns rather than separate segment ends.
            return new PathSegmentCollection { new PolyLineSegment { Points = points, IsSmoothJoin = true } };
        }

        /// <summary>
        /// Finds the midpoint of the chosen edge of the element, in ParentContainer's coordinates.
        /// Only the translation offsets are used, so the element's ActualWidth and ActualHeight are
        /// taken as unscaled. For example, an element 40 wide and 20 high at offset (100,60) gives
        /// a Right anchor at (140,70).
        /// </summary>
        private Point GetAnchorPoint(FrameworkElement element, Anchor anchor)
        {
            // TransformToAncestor requires ParentContainer to be a visual ancestor of the element.
            var translatedPoint = (MatrixTransform)element.TransformToAncestor(ParentContainer);
            double renderX = 0;
            double renderY = 0;

            if (anchor == Anchor.Left)
            {
                renderX = translatedPoint.Value.OffsetX;
                renderY = translatedPoint.Value.OffsetY + element.ActualHeight / 2;
            }
            else if (anchor == Anchor.Right)
            {
                renderX = translatedPoint.Value.OffsetX + element.ActualWidth;
                renderY = translatedPoint.Value.OffsetY + element.ActualHeight / 2;
            }
            else if (anchor == Anchor.Top)
            {
                renderX = translatedPoint.Value.OffsetX + element.ActualWidth / 2;
                renderY = translatedPoint.Value.OffsetY;
            }
            else if (anchor == Anchor.Bottom)
            {
                renderX = translatedPoint.Value.OffsetX + element.ActualWidth / 2;
                renderY = translatedPoint.Value.OffsetY + element.ActualHeight;
            }


            return new Point(renderX, renderY);
        }

        /// <summary>
        /// Runs on every render. It rebuilds the pen, measures both anchor points, builds the path
        /// segments for the current LineMode, and strokes one open figure.
        /// </summary>
        private void Draw(DrawingContext drawingContext)
        {
            _pen = GetPen();

            // A Triangle cap extends past each endpoint by half the thickness. With arrows
            // present, Flat caps end the stroke exactly at the segment points.
            if (this.EndArrowMode == ArrowMode.None && this.StartArrowMode == ArrowMode.None)
            {
                _pen.EndLineCap = PenLineCap.Triangle;
                _pen.StartLineCap = PenLineCap.Triangle;
            }
            else
            {
                _pen.EndLineCap = PenLineCap.Flat;
                _pen.StartLineCap = PenLineCap.Flat;
            }

            // Measured on every render, so the line follows Start and End when they move, as long
            // as something triggers a redraw.
            Point startPoint = GetAnchorPoint(this.Start, StartAnchor);
            Point endPoint = GetAnchorPoint(this.End, EndAnchor);

            PathSegmentCollection segments = null;

            if (this.LineMode == LineMode.PolyBezier)
            {
                var startPointX = startPoint.X;
                var endPointX = endPoint.X;
                // Aligns the start with the end when the two are within half a unit on an axis.
                // For example, startX 99.7 and endX 100 both become 100. The snapped values go
                // only to the segment builder.
                if (Math.Abs(startPointX - endPointX) <= 0.5)
                    startPointX = endPointX;

                var startPointY = startPoint.Y;
                var endPointY = endPoint.Y;
                if (Math.Abs(startPointY - endPointY) <= 0.5)
                    startPointY = endPointY;

                segments = GetPolyBezierPathSegment(startPointX, startPointY, endPointX, endPointY);
            }
            else if (LineMode == LineMode.PolyLine)
            {
                var startPointX = startPoint.X;
                var endPointX = endPoint.X;
                // The polyline uses a wider 3-unit tolerance, so nearly aligned ends become
                // straight runs. For example, startY 48 and endY 50 both become 50 for the route.
                if (Math.Abs(startPointX - endPointX) <= 3)
                    startPointX = endPointX;

                var startPointY = startPoint.Y;
                var endPointY = endPoint.Y;
                if (Math.Abs(startPointY - endPointY) <= 3)
                    startPointY = endPointY;

                segments = GetPolyLineSegment(startPointX, startPointY, endPointX, endPointY, this.StartAnchor, this.EndAnchor);
            }

            // One open figure. With a null segments collection, for example when LineMode is
            // neither value, the figure has only its start point.
            var geometry = new PathGeometry
                            {
                                Figures = new PathFigureCollection
                                          {
                                              new PathFigure
                                              {
                                                  // Uses the measured start point, not the snapped
                                                  // coordinates, so any snap shows up as a short first
                                                  // leg from here to the first segment point.
                                                  StartPoint = new Point(startPoint.X, startPoint.Y),
                                                  Segments = segments
                                              }
                                          }
                            };

            // Passing a null brush means the figure is only stroked, never filled. This includes
            // the closed arrow triangles, which are drawn as outlines.
            drawingContext.DrawGeometry(null, _pen, geometry);
        }
        #endregion
    }
}
