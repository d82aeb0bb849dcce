/*
 * Stops the attached element from acting on the mouse wheel and passes the wheel on as a fresh
 * MouseWheel event, so an enclosing scrollable container can still scroll.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace lanleLor.Application.Behaviors
{
    public class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the preview handled keeps the element from acting on the original wheel
            // event.
            e.Handled = true;

            var back = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent };
            // The new event bubbles from the element to its ancestors.
            AssociatedObject.RaiseEvent(back);
        }
    }
}
