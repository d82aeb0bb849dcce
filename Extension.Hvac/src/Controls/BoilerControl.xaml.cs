/*
 * Exposes three named shapes of the boiler drawing (the PumpA ellipse and the BoilerInput and
 * BoilerOutput rectangles) as FrameworkElement dependency properties, so code outside the control
 * can read or bind them. The constructor fills the properties once, after the XAML has loaded.
 * Each property is null by default, and a caller may later set it to a different element.
 */
using System.Windows;
using System.Windows.Controls;

namespace Extension.Hvac.Controls
{
    /// <summary>
    /// Interaction logic for BoilerControl.xaml
    /// </summary>
    public partial class BoilerControl : UserControl
    {
        public BoilerControl()
        {
            this.InitializeComponent();

            // This must follow InitializeComponent, because the named fields are assigned only
            // while the XAML loads. If these lines ran earlier, all three anchors would stay null.
            this.PumpAAnchor = this.PumpA;
            this.BoilerInputAnchor = this.BoilerInput;
            this.BoilerOutputAnchor = this.BoilerOutput;
        }

        /// <summary>
        /// Registered with typeof(FrameworkElement) and a null default. SetValue therefore rejects
        /// other types, and the getter's cast can only return a FrameworkElement or null.
        /// </summary>
        public static readonly DependencyProperty PumpAAnchorProperty =
            DependencyProperty.Register(nameof(PumpAAnchor), typeof(FrameworkElement), typeof(BoilerControl), new PropertyMetadata(default(FrameworkElement)));

        public FrameworkElement PumpAAnchor
        {
            get => (FrameworkElement)this.GetValue(PumpAAnchorProperty);
            set => this.SetValue(PumpAAnchorProperty, value);
        }

        public static readonly DependencyProperty BoilerOutputAnchorProperty =
            DependencyProperty.Register(nameof(BoilerOutputAnchor), typeof(FrameworkElement), typeof(BoilerControl), new PropertyMetadata(default(FrameworkElement)));

        public FrameworkElement BoilerOutputAnchor
        {
            get => (FrameworkElement)this.GetValue(BoilerOutputAnchorProperty);
            set => this.SetValue(BoilerOutputAnchorProperty, value);
        }

        public static readonly DependencyProperty BoilerInputAnchorProperty =
            DependencyProperty.Register(nameof(BoilerInputAnchor), typeof(FrameworkElement), typeof(BoilerControl), new PropertyMetadata(default(FrameworkElement)));

        public FrameworkElement BoilerInputAnchor
        {
            get => (FrameworkElement)this.GetValue(BoilerInputAnchorProperty);
            set => this.SetValue(BoilerInputAnchorProperty, value);
        }
    }
}
