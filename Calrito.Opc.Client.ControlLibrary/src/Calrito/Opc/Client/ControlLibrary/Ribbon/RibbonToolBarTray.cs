using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Calrito.Opc.Client.ControlLibrary.Ribbon
{
    /// <summary>
    /// UI class providing the ribbon UI experience.
    /// </summary>
    public class RibbonToolBarTray : ToolBarTray
    {
        #region Dependency properties

        /// <summary>
        /// The is title visible property
        /// </summary>
        public static DependencyProperty IsTitleVisibleProperty;

        /// <summary>
        /// Initializes static members of the <see cref="RibbonToolBarTray"/> class.
        /// </summary>
        static RibbonToolBarTray()
        {
            // Configuring dependency properties here
            IsTitleVisibleProperty = DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(RibbonToolBarTray), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsTitleVisibleChanged)));

            // Providing a style that is specific to the custom control
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonToolBarTray), new FrameworkPropertyMetadata(typeof(RibbonToolBarTray)));
        }

        /// <summary>
        /// Gets or sets a value indicating true if title is to be displayed.
        /// </summary>
        [Description("Show/hide title flag displayed on ribbon bar tray surface")]
        public bool IsTitleVisible
        {
            // The metadata gives no default, so the value is false until set. A style or binding
            // sets it without passing through this accessor.
            get { return (bool)GetValue(IsTitleVisibleProperty); }
            set { SetValue(IsTitleVisibleProperty, value); }
        }

        /// <summary>
        /// Called when [is title visible property changed].
        /// </summary>
        /// <param name="d">Dependenty object for this property.</param>
        /// <param name="e">Dependency property change event data.</param>
        static private void OnIsTitleVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes
        /// (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />.
        /// In simplest terms, this means the method is called just before a UI element displays
        /// in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // No template parts are looked up here; only the ToolBarTray behaviour runs.
            base.OnApplyTemplate();
        }

        #endregion
    }
}
