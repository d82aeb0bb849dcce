/*
 * Shows storage usage: whenever OccupiedSpace changes, the _progress element is moved to its
 * "Updating" visual state with transitions.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
	public partial class FreeSpaceControl : UserControl
	{
		public static readonly DependencyProperty OccupiedSpaceProperty = DependencyProperty.Register(
			"OccupiedSpace", typeof (double), typeof (FreeSpaceControl), new PropertyMetadata(0d, OnOccupiedSpaceChanged));

		public double OccupiedSpace
	    {
	        get => (double) GetValue(OccupiedSpaceProperty);
	        set => SetValue(OccupiedSpaceProperty, value);
	    }

		public FreeSpaceControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The new value is not read here; the only effect is the state change.
		/// </summary>
		public static void OnOccupiedSpaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            var control = d as FreeSpaceControl;
            
            if (control == null)
                return;

		    VisualStateManager.GoToElementState(control._progress, "Updating", true);
		}
	}
}
