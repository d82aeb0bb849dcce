/*
 * A checkbox drawn as a user control whose look is driven by visual states: Checked or Unchecked
 * follows IsChecked, and Enabled or Disabled follows IsEnabled, with dimmed opacity when disabled.
 * A left click toggles IsChecked, which binds two-way by default, and the state is reapplied on
 * each IsChecked change and on each render.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace lanleLor.GUI.Controls
{
    public partial class FlatCheckBox : UserControl
    {
        /// <summary>
        /// Journal lets navigation remember the value, and the callback moves the control into the
        /// matching visual state.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof (bool), typeof (FlatCheckBox),
            new FrameworkPropertyMetadata(
                false, FrameworkPropertyMetadataOptions.Journal | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                PropertyChangedCallback));

        
        public static readonly DependencyProperty InvertedBackgroundProperty = DependencyProperty.Register(
            "InvertedBackground", typeof (bool), typeof (FlatCheckBox),
            new PropertyMetadata(false, InvertedBackgroundChangedCallback));

        private Brush _borderBackground;

        public bool InvertedBackground
        {
            get => (bool) GetValue(InvertedBackgroundProperty);
            set => SetValue(InvertedBackgroundProperty, value);
        }

        [Bindable(true, BindingDirection.TwoWay)]
        public bool IsChecked
        {
            get => (bool) GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
        
        public FlatCheckBox()
        {
            InitializeComponent();
            UpdateState();

            MouseLeftButtonDown += FlatCheckBox_MouseLeftButtonDown;
            IsEnabledChanged += FlatCheckBoxIsEnabledChanged;
        }

        /// <summary>
        /// Ignores events from other senders and events where the old value equals the current one.
        /// Disabling drops Opacity to 0.3 and enabling restores 1.
        /// </summary>
        private void FlatCheckBoxIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == null)
                return;

            if (!sender.Equals(this))
                return;

            if (IsEnabled == (bool) e.OldValue)
                return;

            VisualStateManager.GoToElementState(this, IsEnabled ? "Enabled" : "Disabled", true);
            
            Opacity = IsEnabled ? 1 : 0.3;
        }

        /// <summary>
        /// Each left-button press flips the value, and the explicit UpdateState repeats what the
        /// IsChecked callback does when the value changes.
        /// </summary>
        private void FlatCheckBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsChecked = !IsChecked;
            UpdateState();
        }
        
        private void UpdateState()
        {
            var state = IsChecked ? "Checked" : "Unchecked";
            
            VisualStateManager.GoToElementState(this, state, true);
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((FlatCheckBox)dependencyObject).UpdateState();
        }

        /// <summary>
        /// The true case assigns a brush, a grey of 136 in each channel, to the Border
        /// element, and the false case restores the brush it replaced.
        /// </summary>
        private static void InvertedBackgroundChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var flatCheckBox = (FlatCheckBox) dependencyObject;

            if (flatCheckBox.InvertedBackground)
            {
                flatCheckBox._borderBackground = flatCheckBox.Border.Background;
                flatCheckBox.Border.Background = new SolidColorBrush(Color.FromRgb(136, 136, 136));
            }
            else
            {
                flatCheckBox.Border.Background = flatCheckBox._borderBackground;
            }
        }

        /// <summary>
        /// Reapplies the Checked or Unchecked state each time the control renders.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            UpdateState();
        }
    }
}
