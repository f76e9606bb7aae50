/*
 * Wraps a WPF Frame so callers can navigate by page object, page type or class name. The type and
 * name overloads build the page with Activator and pass the optional parameter to the Frame as
 * navigation extra data.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Reflection;

namespace Veldevel.Common
{
    public class NavigationService : INavigationService
    {
        public static readonly string MODE_RG_PWRESET = "pwreset";

        private readonly Frame frame;

        public NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Page page)
        {
            return frame.Navigate(page);
        }

        public bool Navigate<T>(object parameter = null)
        {
            Type type = typeof(T);

            return Navigate(type, parameter);
        }

        public bool Navigate(Type source, object parameter = null)
        {

            // The type needs a public parameterless constructor, or CreateInstance throws instead
            // of returning false.
            object instance = Activator.CreateInstance(source);

            return frame.Navigate(instance, parameter);
        }

        public bool Navigate(string page)
        {
            // Matches the simple class name exactly and case-sensitively across every type in this
            // assembly. More than one match makes SingleOrDefault throw, and no match returns
            // false.
            Type source = Assembly.GetExecutingAssembly().GetTypes()
            .SingleOrDefault(a => a.Name.Equals(page));

            if (source == null)
            {
                return false;
            }

            object instance = Activator.CreateInstance(source);

            return frame.Navigate(instance);
        }

        public bool Navigate(string page, object parameter)
        {
            Type source = Assembly.GetExecutingAssembly().GetTypes()
            .SingleOrDefault(a => a.Name.Equals(page));

            if (source == null)
            {
                return false;
            }

            object instance = Activator.CreateInstance(source);

            return frame.Navigate(instance, parameter);
        }
    }
}
