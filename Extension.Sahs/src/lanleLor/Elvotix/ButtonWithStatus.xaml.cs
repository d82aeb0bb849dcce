/*
 * A Button that carries a Status dependency property, which defaults to Status.Unknown and can be
 * bound or styled from XAML.
 */
using lanleLor.Base;
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Elvotix
{
    public partial class ButtonWithStatus : Button
    {
        /// <summary>
        /// Registered with UIPropertyMetadata, so the default Status.Unknown applies until a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(nameof(Status), typeof(Status), typeof(ButtonWithStatus), new UIPropertyMetadata(Status.Unknown));

        public ButtonWithStatus() => InitializeComponent();

        public Status Status
        {
            get => (Status)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    }
}
