/*
 * A Button subclass that adds one dependency property, IsChecked, which holds a String rather than
 * a Boolean and is null until it is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    /// Interaction logic for TwoStateButton.xaml
    /// </summary>
    public partial class TwoStateButton : Button
    {
        /// <summary>
        /// The metadata has no default value, so the value is null until it is assigned.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(String), typeof(TwoStateButton), new PropertyMetadata());

        public String IsChecked
        {
            get { return (String)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public TwoStateButton()
        {
            InitializeComponent();
        }
    }
}
