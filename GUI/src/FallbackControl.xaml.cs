/*
 * A WPF user control that exposes an event aggregator and an IsLast flag as dependency properties,
 * so XAML or bindings can set them. When the control is loaded, it copies both values into private
 * fields, but only if an aggregator has been supplied. The Unloaded handler is subscribed but has
 * an empty body.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;

#endregion

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for FallbackControl.xaml
    /// </summary>
    public partial class FallbackControl : UserControl
    {
        #region EventAggregator property

        public IEventAggregator EventAggregator
        {
            get
            {
                return (IEventAggregator) GetValue(EventAggregatorProperty);
            }
            set
            {
                SetValue(EventAggregatorProperty, value);
            }
        }

        /// <summary>
        /// This is registered without metadata, so the value stays null until it is set, and the
        /// Loaded handler checks for that.
        /// </summary>
        public static readonly DependencyProperty EventAggregatorProperty = DependencyProperty.Register(
            "EventAggregator",
            typeof (IEventAggregator),
            typeof (FallbackControl));

        #endregion

        #region IsLast property

        public bool IsLast
        {
            get
            {
                return (bool) GetValue(IsLastProperty);
            }
            set
            {
                SetValue(IsLastProperty, value);
            }
        }

        /// <summary>
        /// No metadata is given, so the value defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsLastProperty = DependencyProperty.Register(
            "IsLast",
            typeof (bool),
            typeof (FallbackControl));

        #endregion

        private IEventAggregator _eventAggregator;

        private bool _isLast;

        public FallbackControl()
        {
            InitializeComponent();

            // Reading the properties on Loaded rather than in the constructor lets values assigned
            // from XAML take effect first.
            Loaded += FallbackControlLoaded;
            Unloaded += FallbackControlUnloaded;
        }

        private void FallbackControlLoaded(object sender, RoutedEventArgs e)
        {
            // With no aggregator, both fields keep their earlier values, so IsLast is not captured
            // either.
            if (EventAggregator == null)
            {
                return;
            }

            _eventAggregator = EventAggregator;
            _isLast = IsLast;
        }

        private void FallbackControlUnloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
