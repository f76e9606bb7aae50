// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here): only the members Veldevel uses.
// Behavior<T>: attaching sets AssociatedObject and calls OnAttached; detaching calls OnDetaching.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> where T : DependencyObject
    {
        /// <summary>The object the behavior is attached to, or null.</summary>
        protected T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            if (AssociatedObject != null && !ReferenceEquals(AssociatedObject, associatedObject))
                throw new InvalidOperationException("The behavior is already attached to another object.");
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null) return;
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
