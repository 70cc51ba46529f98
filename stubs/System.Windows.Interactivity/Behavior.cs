// Stand-in for System.Windows.Interactivity.Behavior<T> (Blend behaviors; not served by any registry).
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A behavior attached to one object of type T: Attach sets AssociatedObject and calls OnAttached,
    /// Detach calls OnDetaching and clears it.
    /// </summary>
    public abstract class Behavior<T> where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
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
