/*
 * A two-state toggle control: a left click flips the bool State, and the State change callback
 * shows ContentWhenOn or ContentWhenOff through StateContent and moves the control to the matching
 * On or Off visual state. Changing either content property reruns the same selection, so
 * StateContent follows the current State and content pair.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lanleLor.GUI.Controls
{
	public partial class BinaryButton : UserControl
	{
		public static readonly DependencyProperty StateContentProperty =
			DependencyProperty.Register("StateContent", typeof(object),
			typeof(BinaryButton), new PropertyMetadata(ContentWhenOffProperty));

		public object StateContent
		{
			get { return GetValue(StateContentProperty); }
			set { SetValue(StateContentProperty, value); } 
		}

		public static readonly DependencyProperty StateProperty =
			DependencyProperty.Register("State", typeof(bool),
			typeof(BinaryButton), new FrameworkPropertyMetadata(false, StateChanged));

		public bool State
		{
			get { return (bool)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); } 
		}

		public static readonly DependencyProperty ContentWhenOffProperty =
			DependencyProperty.Register("ContentWhenOff", typeof(object),
			typeof(BinaryButton), new PropertyMetadata(null, ContentWhenOffOnChanged));

		public object ContentWhenOff
		{
			get { return GetValue(ContentWhenOffProperty); }
			set
			{
				SetValue(ContentWhenOffProperty, value);
				// Bindings skip this setter, so the property-changed callback is what keeps
				// StateContent in step when the value arrives from XAML or a binding.
				StateContent = State ? ContentWhenOn : ContentWhenOff;
			}
		}

		public static readonly DependencyProperty ContentWhenOnProperty =
			DependencyProperty.Register("ContentWhenOn", typeof(object),
			typeof(BinaryButton), new PropertyMetadata(null, ContentWhenOffOnChanged));

		public object ContentWhenOn
		{
			get { return GetValue(ContentWhenOnProperty); }
			set 
			{
				SetValue(ContentWhenOnProperty, value);
				StateContent = State ? ContentWhenOn : ContentWhenOff;
			}
		}

		public BinaryButton()
		{
			InitializeComponent();
			MouseLeftButtonDown += BinaryButtonMouseLeftButtonDown;
			// State is still at its default false here, so StateContent starts as ContentWhenOff,
			// which is null until that property is set.
			StateContent = State ? ContentWhenOn : ContentWhenOff;
		}

		private void BinaryButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Assigning State fires StateChanged, which already updates StateContent and the
			// visual state.
			State = !State;
			VisualStateManager.GoToElementState(this, State ? "On" : "Off", true);
		}

		/// <summary>
		/// Runs only when State's value actually changes, including changes from bindings; it picks
		/// the content for the new value and transitions to the On or Off state with animations.
		/// </summary>
		private static void StateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			var binaryButton = dependencyObject as BinaryButton;
			binaryButton.StateContent = binaryButton.State ? binaryButton.ContentWhenOn : binaryButton.ContentWhenOff;
			VisualStateManager.GoToElementState(binaryButton, binaryButton.State ? "On" : "Off", true);
		}

		/// <summary>
		/// Shared by ContentWhenOn and ContentWhenOff: whichever changes, it re-reads State, so
		/// even a change to the content not currently shown resets StateContent and re-enters the
		/// current visual state.
		/// </summary>
		private static void ContentWhenOffOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var binaryButton = d as BinaryButton;
			if (binaryButton.State)
			{
				VisualStateManager.GoToElementState(binaryButton, "On", true);
				binaryButton.StateContent = binaryButton.ContentWhenOn;
			} else
			{
				VisualStateManager.GoToElementState(binaryButton, "Off", true);
				binaryButton.StateContent = binaryButton.ContentWhenOff;
			}
		}
	}
}
