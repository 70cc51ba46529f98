// Stand-in for Infragistics.Windows.Utilities (Infragistics WPF; not served by any registry).
using System;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows
{
    /// <summary>
    /// Searches the visual tree below an element, depth first.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The first descendant of exactly the given type, or also of a type derived from it when allowSubclasses is true.
        /// </summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclasses)
        {
            return Find(parent, d => allowSubclasses ? type.IsInstanceOfType(d) : d.GetType() == type);
        }

        /// <summary>
        /// The first descendant element whose Name is the given name.
        /// </summary>
        public static DependencyObject GetDescendantFromName(DependencyObject parent, string name)
        {
            return Find(parent, d => d is FrameworkElement && ((FrameworkElement)d).Name == name);
        }

        private static DependencyObject Find(DependencyObject parent, Func<DependencyObject, bool> match)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = match(child) ? child : Find(child, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
