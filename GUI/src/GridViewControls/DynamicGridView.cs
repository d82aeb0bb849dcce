/*
 * Builds the columns of a WPF GridView at runtime from a list of header strings. Setting
 * HeadersList clears the columns and adds one column per header. Each column's cells bind by
 * position to the row item's indexer. Widths come from two static values shared by all instances,
 * and they are read only while columns are being built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace lanleLor.GUI.Controls.GridViewControls
{
	public class DynamicGridView : GridView
	{
		/// <summary>
		/// The callback runs only when a different list is assigned, so adding items to the same
		/// list instance does not rebuild the columns.
		/// </summary>
		public static readonly DependencyProperty HeadersListProperty = DependencyProperty.Register(
			"HeadersList",
			typeof(List<string>),
			typeof(DynamicGridView),
			new FrameworkPropertyMetadata(null, OnHeadersListChanged)
		);

		/// <summary>
		/// Because the width is static, changing it affects every instance, but only for columns
		/// built afterwards.
		/// </summary>
		private static double _columnWidth = 120;

		public static double ColumnWidth
		{
			get => _columnWidth;
			set => _columnWidth = value;
		}

		private static double _firstColumnWidth = 310;

		public static double FirstColumnWidth
		{
			get => _firstColumnWidth;
			set => _firstColumnWidth = value;
		}

		public List<string> HeadersList
		{
			get => (List<string>)GetValue(HeadersListProperty);
			set => SetValue(HeadersListProperty, value);
		}

		private static void OnHeadersListChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			var control = source as DynamicGridView;
			// A null list leaves any existing columns in place.
			if (control == null || control.HeadersList == null)
				return;
			// Clearing first makes a new list replace the old columns instead of appending to
			// them.
			control.Columns.Clear();
			control
				.HeadersList
				.Select((d, i) => new {Header = d, Index = i})
				.ToList()
				.ForEach(it => control
					.Columns
					.Add(GetGridViewColumn(it.Header, it.Index)));
		}

		private static GridViewColumn GetGridViewColumn(string header, int index)
		{
			var column = new GridViewColumn
			             	{
			             		CellTemplate = GetTemplate(index),
			             		HeaderTemplate = GetHeaderTemplate(index, header)
			             	};
			return column;
		}

		private static DataTemplate GetTemplate(int index)
		{
			var textBlockFactory = new FrameworkElementFactory(typeof (ContentControl));
			// For index 2 the path is "[2]", so each row item needs an integer indexer with at
			// least as many entries as there are headers.
			textBlockFactory.SetBinding(ContentControl.ContentProperty, new Binding("[" + index + "]"));
			// The first column uses 310 and every other column uses 120, matching the header
			// widths.
			textBlockFactory.SetValue(FrameworkElement.WidthProperty, index == 0 ? _firstColumnWidth : _columnWidth);
			textBlockFactory.SetValue(FrameworkElement.HorizontalAlignmentProperty, index == 0 ? HorizontalAlignment.Left : HorizontalAlignment.Center);
			textBlockFactory.SetValue(FrameworkElement.MarginProperty, new Thickness(-13, 1, 4, 1));
			return new DataTemplate {VisualTree = textBlockFactory};
		}

		private static DataTemplate GetHeaderTemplate(int index, string header)
		{
			var textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
			textBlockFactory.SetValue(TextBlock.TextProperty, header);
			textBlockFactory.SetValue(FrameworkElement.WidthProperty, index == 0 ? _firstColumnWidth : _columnWidth);
			textBlockFactory.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
			return new DataTemplate { VisualTree = textBlockFactory };
		}
	}
}
