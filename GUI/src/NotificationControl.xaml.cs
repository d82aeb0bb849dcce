/*
 * Shows a status indicator that is orange with an active image while a notification is on, and
 * green with an idle image otherwise, optionally running a storyboard on it. Both dependency
 * properties send their changes to one callback. An animation change starts or stops the
 * storyboard, while a notification change re-applies colour, image and animation through
 * ConfigureOnNotification. The constructor also calls ConfigureOnNotification so the default state
 * is drawn, and a flag keeps Stop from being called before any Begin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace lanleLor.GUI.Controls
{
    public partial class NotificationControl : UserControl
    {
        public static readonly DependencyProperty IsNotificationEnabledProperty = DependencyProperty.Register(
            "IsNotificationEnabled", typeof(bool), typeof(NotificationControl),
            new PropertyMetadata(false, ComponentStateChangedCallback));

        public static readonly DependencyProperty EnableAnimationProperty = DependencyProperty.Register(
            "EnableAnimation", typeof(bool), typeof(NotificationControl),
            new PropertyMetadata(false, ComponentStateChangedCallback));

        private static readonly SolidColorBrush NotificationBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0x8C, 0x00));
        private static readonly SolidColorBrush OkBrush = new SolidColorBrush(Color.FromRgb(0x00, 0x80, 0x00));

        private readonly Storyboard _updateAvailableStorybooard;
        /// <summary>
        /// Set on each Begin, and Stop is only called while it is true, so the storyboard is
        /// stopped on Component only after it has been started there at least once.
        /// </summary>
        private bool _wasStoryboardEverStarted;

        public NotificationControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which loads the resources that FindResource
            // searches; a missing key throws.
            _updateAvailableStorybooard = (Storyboard) FindResource("UpdateAvailableStoryboard");
            // Draws the default state: with both properties false this gives the green brush, the
            // idle image and no animation. Change callbacks do not run for default values.
            ConfigureOnNotification(this);
        }

        public bool EnableAnimation
        {
            get { return (bool) GetValue(EnableAnimationProperty); }
            set { SetValue(EnableAnimationProperty, value); }
        }

        public bool IsNotificationEnabled
        {
            get { return (bool) GetValue(IsNotificationEnabledProperty); }
            set { SetValue(IsNotificationEnabledProperty, value); }
        }

        private static void ComponentStateChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var thisControl = ((NotificationControl) dependencyObject);
            // Starting needs both flags to be true. Turning animation off, or enabling it while no
            // notification is shown, stops a storyboard that was started earlier.
            if (args.Property.Name == "EnableAnimation")
            {
                if (thisControl.EnableAnimation && thisControl.IsNotificationEnabled)
                {
                    thisControl._updateAvailableStorybooard.Begin(thisControl.Component);
                    thisControl._wasStoryboardEverStarted = true;
                }
                else if (thisControl._wasStoryboardEverStarted)
                {
                    thisControl._updateAvailableStorybooard.Stop(thisControl.Component);
                }
            }
            if (args.Property.Name == "IsNotificationEnabled")
            {
                ConfigureOnNotification(thisControl);
            }
        }

        private static void ConfigureOnNotification(NotificationControl thisControl)
        {
            if (thisControl.IsNotificationEnabled)
            {
                thisControl.Component.Background = NotificationBrush;
                thisControl.StateImage.Source = (DrawingImage) thisControl.FindResource("NotificationActiveDrawingImage");

                if (thisControl.EnableAnimation)
                {
                    thisControl._updateAvailableStorybooard.Begin(thisControl.Component);
                    thisControl._wasStoryboardEverStarted = true;
                }
                else if (!thisControl.EnableAnimation && thisControl._wasStoryboardEverStarted)
                {
                    thisControl._updateAvailableStorybooard.Stop(thisControl.Component);
                }
            }
            else
            {
                thisControl.Component.Background = OkBrush;
                thisControl.StateImage.Source = (DrawingImage) thisControl.FindResource("NotificationDrawingImage");

                // Clearing the notification stops the animation here only while animation is still
                // enabled. If animation was disabled earlier, the EnableAnimation branch of the
                // callback has already stopped it.
                if (thisControl.EnableAnimation && thisControl._wasStoryboardEverStarted)
                {
                    thisControl._updateAvailableStorybooard.Stop(thisControl.Component);
                }
            }
        }
    }
}
