using System.Windows;
using System.Windows.Media;


namespace Calrito.Opc.Client.UIModel.MVVM
{
    // http://msdn.microsoft.com/en-us/library/ms750441.aspx
    /// <summary>
    /// This class extends DependencyObjecs and allows to identify the parent of 
    /// an item or control 
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// This function extends DependencyObjects and allows the identification 
        /// of the parent control for any control or item
        /// </summary>
        /// <param name="child">The DependencyObject that acts as child. This may be an item or control</param>
        /// <returns>Returns the parent control of the child item/control</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child yields null.
            if (child == null) return null;

            //handle content elements separately
            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                // A ContentElement is not a Visual, and VisualTreeHelper.GetParent throws for
                // non-visuals. Its content parent is tried first.
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                // Falls back to the logical parent and returns null instead of reaching
                // VisualTreeHelper.
                return fce == null ? null : fce.Parent;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                // The logical parent is null for elements created by a template. In that case the
                // visual parent is used below.
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            //if its not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }
    }
}
