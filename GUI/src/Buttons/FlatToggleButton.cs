/*
 * Extends the standard toggle button so that its templated border's background fades over 500 ms
 * between a fixed grey and SelectedColor whenever the checked state changes. CreateAnimations
 * builds two storyboards, and rebuilds them whenever SelectedColor changes. The Checked and
 * Unchecked handlers play them against the template element named FlatToggleButtonBorder. A
 * one-shot Loaded handler plays the fade that matches the initial state, because state changes
 * made before the template exists find no border.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace lanleLor.GUI.Controls.Buttons
{
    public class FlatToggleButton : ToggleButton
    {
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(name: "Text", propertyType: typeof(string), ownerType: typeof(FlatToggleButton));

        /// <summary>
        /// Defaults to ForestGreen; any change rebuilds both storyboards so later fades use the new
        /// colour.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(name: "SelectedColor", propertyType: typeof(Color), ownerType: typeof(FlatToggleButton), typeMetadata: new PropertyMetadata(defaultValue: Colors.ForestGreen, propertyChangedCallback: SelectedColorChanged));

        /// <summary>
        /// Read only when a checked fade starts; setting it back to false does not replay that
        /// fade.
        /// </summary>
        public static readonly DependencyProperty IsInProgressProperty = DependencyProperty.Register(name: "IsInProgress", propertyType: typeof(bool), ownerType: typeof(FlatToggleButton), typeMetadata: new PropertyMetadata(defaultValue: false, propertyChangedCallback: OnInProgressChanged));

        private Storyboard CheckedStoryboard { get; set; }

        private Storyboard UncheckedStoryboard { get; set; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public bool IsInProgress
        {
            get => (bool)GetValue(IsInProgressProperty);
            set => SetValue(IsInProgressProperty, value);
        }

        /// <summary>
        /// Storyboards are built before the handlers are attached, so the handlers always find
        /// them.
        /// </summary>
        public FlatToggleButton()
        {
            CreateAnimations();
            Checked += FlatToggleButton_Checked;
            Unchecked += FlatToggleButton_Unchecked;
        }

        private static void SelectedColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var button = (FlatToggleButton)dependencyObject;

            button.CreateAnimations();
        }

        private static void OnInProgressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // Nothing special
        }

        private void CreateAnimations()
        {
            CheckedStoryboard = new Storyboard();
            var checkedAnimation = new ColorAnimation(
                fromValue: Color.FromRgb(0x99, 0x99, 0x99),
                // ReSharper disable once AssignNullToNotNullAttribute
                toValue: SelectedColor,
                duration: new Duration(TimeSpan.FromMilliseconds(500)));
            // The path resolves to Background.Color on the element passed to Begin, so that
            // element's background must be a solid-colour brush whose Color can be animated.
            Storyboard.SetTargetProperty(checkedAnimation, new PropertyPath(Border.BackgroundProperty + ".Color"));
            CheckedStoryboard.Children.Add(checkedAnimation);

            UncheckedStoryboard = new Storyboard();
            var unCheckedAnimation = new ColorAnimation(
                // ReSharper disable once AssignNullToNotNullAttribute
                fromValue: SelectedColor,
                toValue: Color.FromRgb(0x99, 0x99, 0x99),
                duration: new Duration(TimeSpan.FromMilliseconds(500)));
            Storyboard.SetTargetProperty(unCheckedAnimation, new PropertyPath(Border.BackgroundProperty + ".Color"));
            UncheckedStoryboard.Children.Add(unCheckedAnimation);

            // Runs once on first load, then unsubscribes itself.
            Loaded += FlatToggleButtonLoaded;
        }

        private void OnUncheckedAnimation()
        {
            // Null until the template is applied or if it has no element of this name; then no
            // fade plays.
            var border = GetTemplateChild("FlatToggleButtonBorder") as FrameworkElement;
            if (border != null)
            {
                UncheckedStoryboard.Begin(border);
            }
        }

        private void OnCheckedAnimation()
        {
            var border = GetTemplateChild("FlatToggleButtonBorder") as FrameworkElement;

            // While work is in progress the highlight fade is skipped, so the border keeps its
            // current colour even though the button is checked.
            if (IsInProgress)
                return;

            if (border != null)
            {
                CheckedStoryboard.Begin(border);
            }
        }

        private void FlatToggleButtonLoaded(object sender, RoutedEventArgs e)
        {
            var button = (FlatToggleButton)sender;

            // IsChecked is a nullable bool, so indeterminate (null) takes the unchecked path and
            // fades to grey.
            if (button.IsChecked == true)
                OnCheckedAnimation();
            else
            {
                OnUncheckedAnimation();
            }

            Loaded -= FlatToggleButtonLoaded;
        }

        private void FlatToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            OnUncheckedAnimation();
        }

        private void FlatToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            OnCheckedAnimation();
        }
    }
}
