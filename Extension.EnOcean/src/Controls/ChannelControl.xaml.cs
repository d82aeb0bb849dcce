/*
 * Exposes Level, StrengthControlVisibility and BlinkCommand as dependency properties so a channel
 * model can bind into the control. When a BlinkCommand is assigned, the control subscribes to its
 * BlinkCommandExecuted event. Each firing is turned into the bubbling BlinkEvent, raised on the UI
 * thread through the application dispatcher. A model-side Execute call thus ends as a routed event
 * that this control or its ancestors can handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using lanleLor.EnOcean.Commands;

namespace lanleLor.EnOcean.Controls
{
    /// <summary>
    /// Interaction logic for ChannelControl.xaml
    /// </summary>
    public partial class ChannelControl : UserControl
    {
        public ChannelControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bubbles upward from this control and uses the plain RoutedEventHandler signature.
        /// </summary>
        public static readonly RoutedEvent BlinkEvent =
            EventManager.RegisterRoutedEvent("BlinkEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(ChannelControl));


        public int Level
        {
            get { return (int)GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        public static readonly DependencyProperty LevelProperty =
            DependencyProperty.Register(
            "Level",
            typeof(int),
            typeof(ChannelControl),
            new PropertyMetadata(default(int)));

        public Visibility StrengthControlVisibility
        {
            get { return (Visibility)GetValue(StrengthControlVisibilityProperty); }
            set { SetValue(StrengthControlVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Hidden rather than Visible unless set or bound.
        /// </summary>
        public static readonly DependencyProperty StrengthControlVisibilityProperty =
            DependencyProperty.Register(
            "StrengthControlVisibility", 
            typeof(Visibility), 
            typeof(ChannelControl), 
            new PropertyMetadata(Visibility.Hidden));

        public BlinkCommand BlinkCommand
        {
            get { return (BlinkCommand)GetValue(BlinkCommandProperty); }
            set { SetValue(BlinkCommandProperty, value); }
        }

        public static readonly DependencyProperty BlinkCommandProperty =
            DependencyProperty.Register("BlinkCommand", typeof(BlinkCommand), typeof(ChannelControl), new PropertyMetadata(null, (dependencyObject, args) =>
            {
                var channelControl = (ChannelControl)dependencyObject;

                var oldCommand = args.OldValue as BlinkCommand;
                if (oldCommand != null) oldCommand.BlinkCommandExecuted -= channelControl.OnBlinkCommandExecuted;

                var newCommand = args.NewValue as BlinkCommand;
                // A null or non-BlinkCommand value attaches no handler.
                if (newCommand == null) return;

                newCommand.BlinkCommandExecuted += channelControl.OnBlinkCommandExecuted;
            }));

        private void OnBlinkCommandExecuted(object sender, EventArgs commandArgs)
        {
            // Invoke runs synchronously on the UI thread, so Execute may be called from
            // any thread and the caller waits until the routed handlers finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                RaiseEvent(new RoutedEventArgs(BlinkEvent));
            });
        }
    }
}
