#region Using Directives

using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;

using Calrito.Opc.Client.Model.Project;

#endregion

namespace Calrito.Opc.Client.Model.Implementations
{
    /// <summary>
    /// Contextual help provider
    /// </summary>
    public static class HelpProvider
    {
        #region Private Properties
        /// <summary>
        /// Help file namespace
        /// </summary>
        private static string _helpNamespace = null;

        /// <summary>
        /// Set if help should be opened from code
        /// </summary>
        private static bool _showHelp = false;

        /// <summary>
        /// Help keyword
        /// </summary>
        private static string _helpKeyword = null;
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Help keyword property 
        /// </summary>
        public static readonly DependencyProperty HelpKeywordProperty =
            DependencyProperty.RegisterAttached("HelpKeyword", typeof(string), typeof(HelpProvider));

        /// <summary>
        /// Help navigator property
        /// </summary>
        public static readonly DependencyProperty HelpNavigatorProperty =
            DependencyProperty.RegisterAttached("HelpNavigator", typeof(HelpNavigator), typeof(HelpProvider),
                                                new PropertyMetadata(HelpNavigator.TableOfContents));

        /// <summary>
        /// Show help property
        /// </summary>
        public static readonly DependencyProperty ShowHelpProperty =
            DependencyProperty.RegisterAttached("ShowHelp", typeof(bool), typeof(HelpProvider));

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes the <see cref="HelpProvider"/> class.
        /// </summary>
        static HelpProvider()
        {
            // Hook F1 event at the application level.
            try
            {
                // A class binding on FrameworkElement catches the Help command (F1) from every
                // element in the application. A failure here is only logged, because an exception
                // thrown from a static constructor would make the type unusable.
                CommandManager.RegisterClassCommandBinding(
                    typeof(FrameworkElement),
                    new CommandBinding(ApplicationCommands.Help, OnHelpExecuted, OnHelpCanExecute));
            }
            catch (Exception e)
            {
                ApplicationManagement.Log(TraceMasks.StackTrace, "HelpProvider", "Open Help error: " + e.Message, e);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the help file path.
        /// </summary>
        public static string HelpNamespace
        {
            get { return _helpNamespace; }
            set { _helpNamespace = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show help.
        /// </summary>
        /// <value><c>true</c> if to show help; otherwise, <c>false</c>.</value>
        public static bool ShowHelp
        {
            get { return _showHelp; }
            set { _showHelp = value; }
        }

        /// <summary>
        /// Gets or sets the help keyword.
        /// </summary>
        /// <value>The help keyword.</value>
        public static string HelpKeyword
        {
            get { return _helpKeyword; }
            set { _helpKeyword = value; }
        }

        /// <summary>
        /// Gets help keyword
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <returns></returns>
        public static string GetHelpKeyword(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpKeywordProperty);
        }

        /// <summary>
        /// Sets help keyword
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <param name="value">Help keyword as string.</param>
        public static void SetHelpKeyword(DependencyObject obj, string value)
        {
            obj.SetValue(HelpKeywordProperty, value);
        }

        /// <summary>
        /// Gets the navigator.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static HelpNavigator GetHelpNavigator(DependencyObject obj)
        {
            return (HelpNavigator)obj.GetValue(HelpNavigatorProperty);
        }

        /// <summary>
        /// Sets the help navigator.
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <param name="value">The help navigator.</param>
        public static void SetHelpNavigator(DependencyObject obj, HelpNavigator value)
        {
            obj.SetValue(HelpNavigatorProperty, value);
        }

        /// <summary>
        /// Gets wether help is shown for a control
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <returns></returns>
        public static bool GetShowHelp(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowHelpProperty);
        }

        /// <summary>
        /// Sets wether get or not help for an control.
        /// </summary>
        /// <param name="obj">The control.</param>
        /// <param name="value">The Boolean value.</param>
        public static void SetShowHelp(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowHelpProperty, value);
        }
        #endregion

        #region Command Handlers and Events
        /// <summary>
        /// Called to check whether help can be executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // The static ShowHelp flag allows help anywhere; otherwise an element or one of
                // its visual ancestors must have ShowHelp set. If sender is not a DependencyObject
                // the cast throws, and CanExecute stays false.
                e.CanExecute = ShowHelp || CanExecuteHelp((DependencyObject)sender);
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.StackTrace, "HelpProvider.OnHelpCanExecute", "Open Help error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks if can execute the help.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <returns>
        /// <c>true</c> if you can show help, <c>false</c> otherwise.
        /// </returns>
        private static bool CanExecuteHelp(DependencyObject sender)
        {
            // This walks up the visual tree until an element with ShowHelp is found; when the root
            // is passed, the parent is null and the walk stops with false.
            if (sender != null)
            {
                if (GetShowHelp(sender))
                {
                    return true;
                }

                return CanExecuteHelp(VisualTreeHelper.GetParent(sender));
            }

            return false;
        }

        /// <summary>
        /// Gets the help.
        /// </summary>
        /// <param name="sender">The control.</param>
        /// <returns></returns>
        private static DependencyObject GetHelp(DependencyObject sender)
        {
            if (sender != null)
            {
                if (GetShowHelp(sender))
                {
                    return sender;
                }

                return GetHelp(VisualTreeHelper.GetParent(sender));
            }

            return null;
        }

        /// <summary>
        /// Called when help was executed to open a help file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The static ShowHelp flag opens help at the global keyword; otherwise the nearest
                // element with ShowHelp set supplies the attached HelpKeyword and HelpNavigator.
                // When neither applies, the command is not handled and continues routing.
                if (ShowHelp)
                {
                    Help.ShowHelp(null, HelpNamespace, HelpNavigator.KeywordIndex, HelpKeyword);
                    e.Handled = true;
                }
                else
                {
                    DependencyObject ctl = GetHelp(sender as DependencyObject);
                    if (ctl != null)
                    {
                        Help.ShowHelp(null, HelpNamespace, GetHelpNavigator(ctl), GetHelpKeyword(ctl));
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationManagement.Log(TraceMasks.StackTrace, "HelpProvider.ExecuteHelp", "Open Help error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Shows the help file, at the help keyword if one is set.
        /// </summary>       
        public static void ShowHelpFile()
        {
            // With a keyword, the file opens at that keyword's index entry; with a null or empty
            // keyword, it opens at its default page.
            if (!string.IsNullOrEmpty(HelpKeyword))
            {
                Help.ShowHelp(null, HelpNamespace, HelpNavigator.KeywordIndex, HelpKeyword);
                return;
            }

            Help.ShowHelp(null, HelpNamespace);            
        }
        #endregion
    }
}
