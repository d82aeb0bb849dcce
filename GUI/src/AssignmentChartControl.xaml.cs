/*
 * Hosts a chart user control whose NumberOfPointingFigures dependency property and size changes
 * both funnel into the same RecalculatePathFigureCollection call. CreateBezier builds point lists
 * for curves from a start point and a Y offset.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;

namespace lanleLor.GUI.Controls
{	
	public partial class AssignmentChartControl : UserControl
	{
		public static readonly DependencyProperty NumberOfPointingFiguresProperty =
			DependencyProperty.Register("NumberOfPointingFigures", typeof (int), typeof (AssignmentChartControl),
			                            new PropertyMetadata(default(int)));

		public int NumberOfPointingFigures
		{
			get { return (int) GetValue(NumberOfPointingFiguresProperty); }
			// Bindings, styles and animations write the value through SetValue directly and skip
			// this setter, so only assignments made through this property reach the recalculation
			// below.
			set
			{
				SetValue(NumberOfPointingFiguresProperty, value);
				RecalculatePathFigureCollection();
			}
		}

		public AssignmentChartControl()
		{
			InitializeComponent();
			SizeChanged += AssignmentChartControlSizeChanged;
		}

		private void AssignmentChartControlSizeChanged(object sender, SizeChangedEventArgs e)
		{
			RecalculatePathFigureCollection();
		}

		private void RecalculatePathFigureCollection()
		{
		}

		/// <summary>
		/// Returns six points: four on the start row at X offsets 0, 1, 2 and 20, then two at fixed
		/// X 5 and 30 on the offset row; for example (10, 0) with offset 40 gives (10,0), (11,0),
		/// (12,0), (30,0), (5,40), (30,40).
		/// </summary>
		private IEnumerable<Point> CreateBezier(double startXPoint, double startYPoint, double secondBezierYOffset)
		{
			return new List<Point>()
			       {
			       	new Point(startXPoint, startYPoint),
						new Point(startXPoint+1, startYPoint),
						new Point(startXPoint+2, startYPoint),
						new Point(startXPoint+20, startYPoint),
			       	new Point(5, secondBezierYOffset),
						new Point(30, secondBezierYOffset)
			       };
		}
	}
}
