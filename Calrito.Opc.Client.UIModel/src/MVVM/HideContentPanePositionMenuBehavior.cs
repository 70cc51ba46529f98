using Infragistics.Windows;
using Infragistics.Windows.DockManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// The HideContentPanePositionMenuBehavior class.
    /// </summary>
    public class HideContentPanePositionMenuBehavior : Behavior<ContentPane>
    {
        /// <summary>
        /// Called after the behavior is attached to an <see cref="T:System.Windows.Interactivity.IAttachedObject" /> (<see cref="P:System.Windows.Interactivity.Behavior.AssociatedObject" />).
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Template parts only exist once the pane has loaded, so the search waits for Loaded.
            // Loaded can fire again, for example after re-parenting, and the menu is hidden again
            // each time.
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        /// <summary>
        /// Called when [associated object loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Forces the template to be applied so the header presenter exists before the search.
            this.AssociatedObject.ApplyTemplate();
            // If there is no header presenter or no part named "positionMenu", the pane is left
            // unchanged.
            var presenter = Utilities.GetDescendantFromType(this.AssociatedObject, typeof(PaneHeaderPresenter), true) as PaneHeaderPresenter;
            if (presenter != null)
            {
                var positionMenu = Utilities.GetDescendantFromName(presenter, "positionMenu") as Menu;
                if (positionMenu != null)
                {
                    // Collapsed rather than Hidden, so the menu takes no layout space.
                    positionMenu.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Called when the behavior is being detached from its <see cref="T:System.Windows.Interactivity.IAttachedObject" /> (<see cref="P:System.Windows.Interactivity.Behavior.AssociatedObject" />).
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unhooks the handler so the pane no longer references this behavior after detaching.
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }
    }
}
