/*
 * Shows one value of a grid cell as text: when Context is set, the inner textBlock's Text is bound
 * to the property named by Context.Name on Context.Data.Read, through the context's converter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using lanleLor.Base.ViewModels;
namespace lanleLor.GUI.Controls.GridViewControls
{
	/// <summary>
	///     Interaction logic for DynamicTextBlock.xaml
	/// </summary>
	public partial class DynamicTextBlock : UserControl
	{
		public DynamicTextBlock()
		{
			InitializeComponent();
		}

		public GridCellContext Context
		{
			set { SetValue(ContextProperty, value); }
			get { return (GridCellContext)GetValue(ContextProperty); }
		}

		private static void OnContextChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			var control = source as DynamicTextBlock;
			// A missing context, an empty name or absent data leaves the text block as it was,
			// keeping any earlier binding.
			if (control?.Context == null || String.IsNullOrEmpty(control.Context.Name) || control.Context.Data == null)
				return;

			var binding = new Binding(control.Context.Name)
			{
				Source = control.Context.Data.Read,
				Converter = control.Context.Converter,
				ConverterParameter = control.Context.ConverterParameter
			};
			// SetBinding replaces whatever binding Text already had, so assigning a new context
			// switches the cell to the new source.
			control.textBlock.SetBinding(TextBlock.TextProperty, binding);
		}

		#region Context

		public static readonly DependencyProperty ContextProperty =
			DependencyProperty.Register("Context",
				typeof(GridCellContext), typeof(DynamicTextBlock),
				new FrameworkPropertyMetadata(
					null,
					OnContextChanged));

		#endregion
	}
}
