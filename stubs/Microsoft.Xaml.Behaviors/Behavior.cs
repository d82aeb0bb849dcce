// Stand-in for Microsoft.Xaml.Behaviors.Wpf (Microsoft.Xaml.Behaviors), which is not served.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /* Adds behaviour to one element: Attach hands it the element and calls OnAttached, Detach
     * calls OnDetaching and lets the element go. */
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
                return;
            if (AssociatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");

            var associatedObject = dependencyObject as T;
            if (associatedObject == null)
                throw new InvalidOperationException($"The behavior can only be attached to a {typeof(T).Name}.");

            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
                return;

            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
