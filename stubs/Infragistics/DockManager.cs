// Stand-in for Infragistics.Windows.DockManager's ContentPane and PaneHeaderPresenter (Infragistics WPF; not served by any registry).
// Only the types are used (the UI model's HideContentPanePositionMenuBehavior): plain content controls, no docking.
using System.Windows.Controls;

namespace Infragistics.Windows.DockManager
{
    public class ContentPane : ContentControl
    {
    }

    public class PaneHeaderPresenter : ContentControl
    {
    }
}
