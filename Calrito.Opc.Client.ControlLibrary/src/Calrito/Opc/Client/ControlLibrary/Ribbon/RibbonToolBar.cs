using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Calrito.Opc.Client.ControlLibrary.Ribbon
{
    /// <summary>
    /// Class RibbonToolBar.
    /// </summary>
    [TemplatePart(Name = "PART_Title", Type = typeof(Label))]
    public class RibbonToolBar : ToolBar
    {
        #region Dependency Properties

        /// <summary>
        /// The title property
        /// </summary>
        public static DependencyProperty TitleProperty;

        /// <summary>
        /// The title description property
        /// </summary>
        public static DependencyProperty TitleDescriptionProperty;

        /// <summary>
        /// The has vertical separator property
        /// </summary>
        public static DependencyProperty HasVerticalSeparatorProperty;

        /// <summary>
        /// Initializes static members of the <see cref="RibbonToolBar"/> class.
        /// </summary>
        static RibbonToolBar()
        {
            // Configuring dependency properties here
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(RibbonToolBar), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTitleChanged)));
            // Like Title, any change to the description runs Refresh, so the toolbar is laid out
            // again straight away.
            TitleDescriptionProperty = DependencyProperty.Register("TitleDescription", typeof(string), typeof(RibbonToolBar), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTitleDescriptionChanged)));
            // No metadata is given, so the default is false and nothing in this class reacts when
            // it changes.
            HasVerticalSeparatorProperty = DependencyProperty.Register("HasVerticalSeparator", typeof(bool), typeof(RibbonToolBar));

            // Providing a style that is specific to the custom control
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonToolBar), new FrameworkPropertyMetadata(typeof(RibbonToolBar)));

        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [Description("The Title would be optional displayed on ribbon bar surface")]
        public string Title
        {
            // Bindings, styles and XAML set the value through the dependency property and skip
            // this accessor, so logic added here would not always run; change callbacks are the
            // place for it.
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Called when [title changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        static private void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RibbonToolBar).Refresh();
        }

        /// <summary>
        /// Gets or sets the title description.
        /// </summary>
        [Description("The title description would be displayed on ribbon bar surface as ToolTip.")]
        public string TitleDescription
        {
            get { return (string)GetValue(TitleDescriptionProperty); }
            set { SetValue(TitleDescriptionProperty, value); }
        }

        /// <summary>
        /// Called when [title description changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        static private void OnTitleDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RibbonToolBar).Refresh();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [has vertical separator].
        /// </summary>
        [Description("The separator line on right side would be optional displayed on ribbon bar surface.")]
        public bool HasVerticalSeparator
        {
            get { return (bool)GetValue(HasVerticalSeparatorProperty); }
            set { SetValue(HasVerticalSeparatorProperty, value); }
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
            // The base call comes first so the template is applied before its named parts are
            // looked up.
            base.OnApplyTemplate();

            // With no template from a style there is nothing to search, and the title stays
            // unbound.
            if (Template != null)
            {
                // The lookup is by name in this control's template. If the part is missing or is
                // not a TextBlock, the cast gives null and the title is skipped without error.
                TextBlock _title = Template.FindName("PART_Title", this) as TextBlock;

                if (_title != null)
                {
                    // The source is this control, not the DataContext, so the path always resolves
                    // against the toolbar's own Title. OneWay means text shown in the part never
                    // writes back.
                    Binding _titleTextBinding = new Binding("Title");
                    _titleTextBinding.Source = this;
                    _titleTextBinding.Mode = BindingMode.OneWay;
                    _title.SetBinding(TextBlock.TextProperty, _titleTextBinding);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        private void Refresh()
        {
            // This forces a synchronous measure and arrange pass, so a new title or description
            // width takes effect at once.
            UpdateLayout();
        }

        #endregion
    }
}
