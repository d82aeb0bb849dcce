/*
 * Holds two DataTemplates and a DisplayNumber choice, and reports each change of the choice as a
 * bubbling Page1Shown or Page2Shown routed event. The templates have no callbacks, so replacing
 * one raises no event; only DisplayNumber changes do.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for DataTemplateSwitchControl.xaml
    /// </summary>
    public partial class DataTemplateSwitchControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// The default First never raises Page1Shown, because WPF invokes the callback only on an
        /// actual change. The first event needs DisplayNumber to move to another value.
        /// </summary>
        public static readonly DependencyProperty DisplayNumberProperty =
            DependencyProperty.Register("DisplayNumber", typeof(DisplayNumber), typeof(DataTemplateSwitchControl),
                                        new PropertyMetadata(DisplayNumber.First, OnDisplayChanged));

        public static readonly DependencyProperty DataTemplate1Property =
            DependencyProperty.Register("DataTemplate1", typeof(DataTemplate), typeof(DataTemplateSwitchControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty DataTemplate2Property =
            DependencyProperty.Register("DataTemplate2", typeof(DataTemplate), typeof(DataTemplateSwitchControl),
                                        new PropertyMetadata(null));

        #endregion Dependency properties

        #region Routed Events

        /// <summary>
        /// This event is raised on the control and bubbles to its ancestors, so a containing view
        /// can listen for page changes through the routed event rather than through this instance.
        /// </summary>
        public static readonly RoutedEvent Page1ShownEvent = EventManager.RegisterRoutedEvent(
            "Page1Shown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataTemplateSwitchControl));

        public static readonly RoutedEvent Page2ShownEvent = EventManager.RegisterRoutedEvent(
            "Page2Shown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataTemplateSwitchControl));

        public event RoutedEventHandler Page1Shown
        {
            add => AddHandler(Page1ShownEvent, value);
            remove => RemoveHandler(Page1ShownEvent, value);
        }

        public event RoutedEventHandler Page2Shown
        {
            add => AddHandler(Page2ShownEvent, value);
            remove => RemoveHandler(Page2ShownEvent, value);
        }

        #endregion Routed Events

        #region Constructors

        public DataTemplateSwitchControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public DisplayNumber DisplayNumber
        {
            get => (DisplayNumber)GetValue(DisplayNumberProperty);
            set => SetValue(DisplayNumberProperty, value);
        }

        public DataTemplate DataTemplate1
        {
            get => (DataTemplate)GetValue(DataTemplate1Property);
            set => SetValue(DataTemplate1Property, value);
        }

        public DataTemplate DataTemplate2
        {
            get => (DataTemplate)GetValue(DataTemplate2Property);
            set => SetValue(DataTemplate2Property, value);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The on display changed.
        /// </summary>
        /// <param name="object">
        /// The object.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        public static void OnDisplayChanged(DependencyObject @object, DependencyPropertyChangedEventArgs args)
        {
            // The cast is direct because the callback is registered only for this type.
            var source = (DataTemplateSwitchControl)@object;
            // First maps to Page1Shown and Second maps to Page2Shown; any other enum value falls
            // to the default case and raises nothing. One event is raised per change, so switching
            // from First to Second and back raises Page2Shown and then Page1Shown.
            switch ((DisplayNumber)args.NewValue)
            {
                case DisplayNumber.First:
                    source.RaiseEvent(new RoutedEventArgs(Page1ShownEvent));
                    break;
                case DisplayNumber.Second:
                    source.RaiseEvent(new RoutedEventArgs(Page2ShownEvent));
                    break;
                default:
                    break;
            }
        }

        #endregion Methods
    }
}
