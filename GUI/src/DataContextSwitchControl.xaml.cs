/*
 * Holds two data contexts and a DisplayNumber choice, and turns every change of that choice into
 * one of two bubbling routed events, so ancestors can react when the shown page switches.
 * DataContext1 and DataContext2 have no callbacks, and this code-behind only stores them; changing
 * either one raises no event.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for DataContextSwitchControl.xaml
    /// </summary>
    public partial class DataContextSwitchControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// The default First never raises DataContext1Shown on its own, because the callback runs
        /// only when the value changes. The first event comes when DisplayNumber is set to a
        /// different value.
        /// </summary>
        public static readonly DependencyProperty DisplayNumberProperty =
            DependencyProperty.Register("DisplayNumber", typeof(DisplayNumber), typeof(DataContextSwitchControl),
                                        new PropertyMetadata(DisplayNumber.First, OnDisplayChanged));

        public static readonly DependencyProperty DataContext1Property =
            DependencyProperty.Register("DataContext1", typeof(object), typeof(DataContextSwitchControl),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty DataContext2Property =
            DependencyProperty.Register("DataContext2", typeof(object), typeof(DataContextSwitchControl),
                                        new PropertyMetadata(null));

        #endregion Dependency properties

        #region Routed Events

        /// <summary>
        /// Both events bubble from this control up through its ancestors, so a parent can handle
        /// them without holding a reference to the control. The CLR event wrappers below attach
        /// handlers to the control itself.
        /// </summary>
        public static readonly RoutedEvent DataContext1ShownEvent = EventManager.RegisterRoutedEvent(
            "DataContext1Shown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataContextSwitchControl));

        public static readonly RoutedEvent DataContext2ShownEvent = EventManager.RegisterRoutedEvent(
            "DataContext2Shown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataContextSwitchControl));

        public event RoutedEventHandler DataContext1Shown
        {
            add => AddHandler(DataContext1ShownEvent, value);
            remove => RemoveHandler(DataContext1ShownEvent, value);
        }

        public event RoutedEventHandler DataContext2Shown
        {
            add => AddHandler(DataContext2ShownEvent, value);
            remove => RemoveHandler(DataContext2ShownEvent, value);
        }

        #endregion Routed Events

        #region Constructors

        public DataContextSwitchControl()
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

        public object DataContext1
        {
            get => GetValue(DataContext1Property);
            set => SetValue(DataContext1Property, value);
        }

        public object DataContext2
        {
            get => GetValue(DataContext2Property);
            set => SetValue(DataContext2Property, value);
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
            // The direct cast holds because the property, and with it this callback, is registered
            // only for this type.
            var source = (DataContextSwitchControl)@object;
            // The new value picks the event: First raises DataContext1Shown, Second raises
            // DataContext2Shown, and any other value raises nothing. Setting the same value again
            // also raises nothing, since no change occurs.
            switch ((DisplayNumber)args.NewValue)
            {
                case DisplayNumber.First:
                    source.RaiseEvent(new RoutedEventArgs(DataContext1ShownEvent));
                    break;
                case DisplayNumber.Second:
                    source.RaiseEvent(new RoutedEventArgs(DataContext2ShownEvent));
                    break;
                default:
                    return;
            }
        }

        #endregion Methods
    }
}
