// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here): only the members Veldevel uses.
// Behavior<T>: the base of a behavior with its AssociatedObject and the attach/detach overrides; nothing in
// the POS attaches one, so the stand-in never calls them.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> where T : DependencyObject
    {
        /// <summary>The object the behavior is attached to, or null.</summary>
        protected T AssociatedObject { get; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
