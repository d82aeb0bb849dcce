/*
 * Button subclass adding a Status dependency property, defaulting to Status.None, so XAML can bind
 * or style against the button's status.
 */
using System.Windows;
using System.Windows.Controls;
using lanleLor.Base;

namespace Extension.Elvotix.Views.ShutterControl
{
    public partial class ButtonWithStatus : Button
    {
        /// <summary>
        /// Registered under the name "Status", which has to match the CLR wrapper below for
        /// bindings and XAML to find it.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(Status), typeof(ButtonWithStatus), new UIPropertyMetadata(Status.None));

        public ButtonWithStatus()
        {
            InitializeComponent();
        }

        public Status Status
        {
            get { return (Status)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }
    }
}
