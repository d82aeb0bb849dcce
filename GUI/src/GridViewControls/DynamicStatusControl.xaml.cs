/*
 * Shows a status indicator in a grid cell by passing two dependency properties on to the inner
 * statusControl. StatusTemplate is copied onto its template, and Context becomes a binding that
 * feeds its Status property. The two are handled separately, so they may be set in any order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using lanleLor.Base.ViewModels;

namespace lanleLor.GUI.Controls.GridViewControls
{
	/// <summary>
	///     Interaction logic for DynamicStatusControl.xaml
	/// </summary>
	public partial class DynamicStatusControl : UserControl
	{
		public DynamicStatusControl()
		{
			InitializeComponent();
		}

		public ControlTemplate StatusTemplate
		{
			set { SetValue(StatusTemplateProperty, value); }
			get { return (ControlTemplate)GetValue(StatusTemplateProperty); }
		}

		public GridCellContext Context
		{
			set { SetValue(ContextProperty, value); }
			get { return (GridCellContext)GetValue(ContextProperty); }
		}

		private static void OnTemplateChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			var control = source as DynamicStatusControl;
			if (control == null) return;
			// Each new value, null included, is assigned directly to the template rather than
			// through a binding.
			control.statusControl.Template = control.StatusTemplate;
		}

		private static void OnContextChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			var control = source as DynamicStatusControl;
			// With no property name or no data object there is nothing to bind, so any binding
			// made for an earlier context stays in place.
			if (String.IsNullOrEmpty(control?.Context?.Name) || control.Context.Data == null) return;
			// Context.Name is the path read from Data.Read: a Name of "State" reads
			// Data.Read.State and runs it through Converter before it reaches Status.
			var binding = new Binding(control.Context.Name)
			{
				Source = control.Context.Data.Read,
				Converter = control.Context.Converter,
				ConverterParameter = control.Context.ConverterParameter
			};
			control.statusControl.SetBinding(StatusControl.StatusProperty, binding);
		}

		#region Status Template

		public static readonly DependencyProperty StatusTemplateProperty =
			DependencyProperty.Register("StatusTemplate", typeof(ControlTemplate), typeof(DynamicStatusControl),
				new FrameworkPropertyMetadata(
					null,
					OnTemplateChanged));

		#endregion

		#region Context

		public static readonly DependencyProperty ContextProperty =
			DependencyProperty.Register("Context",
				typeof(GridCellContext), typeof(DynamicStatusControl),
				new FrameworkPropertyMetadata(
					null,
					OnContextChanged));

		#endregion
	}
}
