/*
 * Attaches to a WPF Calendar as a XAML behavior, subscribing to its SelectedDatesChanged event in
 * OnAttached and removing that same handler in OnDetaching.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Veldevel.Common
{
    public class CalendarBehavior : Behavior<Calendar>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedDatesChanged += AssociatedObject_SelectedDatesChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing on detach stops the Calendar from keeping a reference back to this
            // behavior once it is removed.
            AssociatedObject.SelectedDatesChanged -= AssociatedObject_SelectedDatesChanged;
        }

        void AssociatedObject_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
