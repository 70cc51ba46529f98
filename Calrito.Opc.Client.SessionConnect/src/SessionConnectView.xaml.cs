using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.SessionConnect.Resources;
using Calrito.Opc.Client.SessionConnect.SessionModel;

namespace Calrito.Opc.Client.SessionConnect
{
    /// <summary>
    /// View for session connect dialog.
    /// </summary>
    public partial class SessionConnectView : BaseWindowView, IView<ISessionConnectViewModel>
    {
        #region Fields

        /// <summary>
        /// Discovery endpoint.
        /// </summary>
        const string DiscoveryUrlTcp = "opc.tcp://localhost:4840/";

        #endregion



        #region Constructors

        /// <summary>
        /// Initialize dialog.
        /// </summary>
        public SessionConnectView()
            : base(new SessionConnectViewModel())
        {
            this.InitializeComponent();
            // Making the main window the owner keeps the dialog above it and lets it close
            // together with it.
            this.Owner = Application.Current.MainWindow;
        }

        #endregion


        #region EventHandlers

        /// <summary>
        /// Handle treeview selection changed event.
        /// This function will set the new selected item in the viewmodel.
        /// </summary>
        /// <param name="sender">TreeView instance.</param>
        /// <param name="e">Event arguments.</param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selecting from the tree clears the manual-mode flag, so the settings of the picked
            // item fill the fields. TextBox_GotFocus sets it back to true as soon as the user
            // types into a field.
            if ((e.Source as TreeView).SelectedItem is SessionConnectDisplayItem)
            {
                (this.ViewModel as SessionConnectViewModel).ResetFieldsForManualMode = false;
                (this.ViewModel as SessionConnectViewModel).SelectedItem = (e.Source as TreeView).SelectedItem as SessionConnectDisplayItem;
                // Only endpoint items carry a description and reverse-connect data. For other node
                // types, the endpoint, reverse-connect flag and client URL keep whatever values
                // they held before.
                if ((e.Source as TreeView).SelectedItem is EndPointDisplayItem)
                {
                    (this.ViewModel as SessionConnectViewModel).SelectedEndpointDescription = ((e.Source as TreeView).SelectedItem as EndPointDisplayItem).EndpointDescription;
                    (this.ViewModel as SessionConnectViewModel).UseReverseConnect = ((e.Source as TreeView).SelectedItem as EndPointDisplayItem).UseReverseConnect;
                    (this.ViewModel as SessionConnectViewModel).ClientUrl = ((e.Source as TreeView).SelectedItem as EndPointDisplayItem).ReverseConnectClientEndpoint;
                }
            }
        }

        /// <summary>
        /// Handle double click on "Discover opc.tcp server" element.
        /// This function will set the IsEditedAdd property to false in order to quit the edit state on the element view.
        /// </summary>
        /// <param name="sender">The stackpanel element instance.</param>
        /// <param name="e">Mouse event arguements.</param>
        private void UaServer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of two or more catches double clicks, and triple clicks also count.
            if (e.ClickCount >= 2)
            {
                if ((sender as StackPanel).Tag is AddUaServerDisplayItem displayItem)
                {
                    displayItem.IsEditedAdd = false;
                    // Leaving edit mode puts the resource placeholder text back, replacing
                    // whatever was typed.
                    displayItem.Name = ResSession.opctcpTxt;
                }
            }
        }

        /// <summary>
        /// Handle double click on "Discover opc.tcp reverse connect server" element.
        /// This function will set the IsEditedAdd property to false in order to quit the edit state on the element view.
        /// </summary>
        /// <param name="sender">The stackpanel element instance.</param>
        /// <param name="e">Mouse event arguements.</param>
        private void UaReverseServer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if ((sender as StackPanel).Tag is AddUaReverseServerDisplayItem displayItem)
                {
                    displayItem.IsEditedAdd = false;
                    // Leaving edit mode resets the client endpoint to this local default on port
                    // 61512.
                    displayItem.ClientEndpoint = "opc.tcp://localhost:61512/";
                }
            }
        }

        /// <summary>
        /// Handle double click on "Discover opc.tcp discovery" element.
        /// This function will set the IsEditedAdd property to false in order to quit the edit state on the element view.
        /// </summary>
        /// <param name="sender">The stackpanel element instance.</param>
        /// <param name="e">Mouse event arguements.</param>
        private void UaDiscover_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if ((sender as StackPanel).Tag is AddUaDiscoverDisplayItem displayItem)
                {
                    displayItem.IsEditedAdd = false;
                    // Leaving edit mode resets the entry to the local discovery URL in
                    // DiscoveryUrlTcp.
                    displayItem.Name = DiscoveryUrlTcp;
                }
            }
        }

        /// <summary>
        /// Method to handle double click on a endpoint element to pass double click action on to OK button
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event args</param>
        private void EndPoint_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                // A double click with the right button held does not confirm the dialog.
                if (e.RightButton != MouseButtonState.Pressed)
                {
                    // The CanExecute check keeps a double click from confirming while the OK
                    // button is disabled.
                    if ((this.ViewModel as SessionConnectViewModel).OkCommand.CanExecute(null))
                    {
                        (this.ViewModel as SessionConnectViewModel).OkCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Handle closed event: check if cancel
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void BaseWindowView_Closed(object sender, EventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).CancelCommand.Execute(null);
        }

        /// <summary>
        /// Handle rebrowse event for some treeview items.
        /// </summary>
        /// <param name="sender">TreeView instance.</param>
        /// <param name="e">Event arguments.</param>
        private void TreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is not marked handled, so F5 and every other key still reach the TreeView
            // afterwards.
            if (e.Key == Key.F5)
            {

                // Only these browsable node types react to F5, and any other selected item ignores
                // the key. A pattern switch takes the first matching case, so a derived display
                // type must be listed before its base type.
                switch ((this.ViewModel as SessionConnectViewModel).SelectedItem)
                {
                    case ComputerDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as ComputerDisplayItem).RebrowseCommand.Execute(null);
                        break;
                    case CustomDiscoveryDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as CustomDiscoveryDisplayItem).RebrowseCommand.Execute(null);
                        break;
                    case LocalNetworkDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as LocalNetworkDisplayItem).RebrowseCommand.Execute(null);
                        break;
                    case NetworkDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as NetworkDisplayItem).RebrowseCommand.Execute(null);
                        break;
                    case NetworkDomainDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as NetworkDomainDisplayItem).RebrowseCommand.Execute(null);
                        break;
                    case RecentlyUsedDisplayItem _:
                        ((this.ViewModel as SessionConnectViewModel).SelectedItem as RecentlyUsedDisplayItem).RebrowseCommand.Execute(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Handle confirm event of "Discover opc.tcp service" edit field.
        /// </summary>
        /// <param name="sender">TextBox instance.</param>
        /// <param name="e">Event arguments.</param>
        private void AddUaServer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return confirms only while the matching add item is selected. Other keys fall
            // through to the TextBox unchanged.
            if ((e.Key == Key.Return) && ((this.ViewModel as SessionConnectViewModel).SelectedItem is AddUaServerDisplayItem))
            {
                ((this.ViewModel as SessionConnectViewModel).SelectedItem as AddUaServerDisplayItem).OkCommand.Execute(null);
            }
        }

        /// <summary>
        /// Handle confirm event of "Discover opc.tcpreverse connect service" edit field.
        /// </summary>
        /// <param name="sender">TextBox instance.</param>
        /// <param name="e">Event arguments.</param>
        private void AddUaServerReverse_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return confirms the reverse-connect entry only while that item is the selected one.
            if ((e.Key == Key.Return) && ((this.ViewModel as SessionConnectViewModel).SelectedItem is AddUaReverseServerDisplayItem))
            {
                ((this.ViewModel as SessionConnectViewModel).SelectedItem as AddUaReverseServerDisplayItem).OkCommand.Execute(null);
            }
        }


        /// <summary>
        /// Handle confirm event of "Discover opc.tcp discovery" edit field.
        /// </summary>
        /// <param name="sender">TextBox instance.</param>
        /// <param name="e">Event arguments.</param>
        private void AddUaDiscover_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return confirms the discovery entry only while that item is the selected one.
            if ((e.Key == Key.Return) && ((this.ViewModel as SessionConnectViewModel).SelectedItem is AddUaDiscoverDisplayItem))
            {
                ((this.ViewModel as SessionConnectViewModel).SelectedItem as AddUaDiscoverDisplayItem).OkCommand.Execute(null);
            }
        }

        /// <summary>
        /// Handle mouse button event elements of tree view.
        /// This function will ensure the selection of element when a user right mouse button element .
        /// </summary>
        /// <param name="sender">Event sender (TreeView instance).</param>
        /// <param name="e">Mouse button event.</param>
        private void TreeView_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both left and right preview button-down events are routed here. They tunnel before
            // the TreeView handles the click, so a right click also selects the item under the
            // pointer, and later commands and F5 act on it.
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            // The search yields null when the click lands outside any item, such as empty tree
            // space. The selection then stays unchanged.
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
                // Focus moves to the item so that following key presses, such as F5, reach the
                // tree's PreviewKeyDown.
                treeViewItem.Focus();
            }
        }

        /// <summary>
        /// Search for a tree view item in the visual tree.
        /// </summary>
        /// <param name="source">DependencyObject source.</param>
        /// <returns>TreeView item found.</returns>
        private static TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            // Walks up from the element actually hit, such as a TextBlock inside an item template,
            // until the first TreeViewItem ancestor or the visual root.
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            // This is null when no TreeViewItem ancestor exists.
            return source as TreeViewItem;
        }

        /// <summary>
        /// Handle text box got focus event.
        /// Set flag to reset manual input fields: send only the text fields changed by the user.
        /// </summary>
        /// <param name="sender">Event sender (TextBox instance).</param>
        /// <param name="e">Event arguments.</param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).ResetFieldsForManualMode = true;
        }

        /// <summary>
        /// Handle password changed event: the password box cannot be bound, so its password is copied to the view model.
        /// </summary>
        /// <param name="sender">Event sender (PasswordBox instance).</param>
        /// <param name="e">Event arguments.</param>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).Password = this.PasswordBox.Password;
        }

        /// <summary>
        /// Handle security mode combo box got focus event.
        /// Set flag to check if the message security mode combo box was clicked - manual connection.
        /// </summary>
        /// <param name="sender">Event sender (ComboBox instance).</param>
        /// <param name="e">Event arguments.</param>
        private void SecurityMode_ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).SecurityModeBoxFocused = true;
        }

        /// <summary>
        /// Handle security encoding combo box got focus event.
        /// Set flag to check if the message security encoding combo box was clicked - manual connection.
        /// </summary>
        /// <param name="sender">Event sender (ComboBox instance).</param>
        /// <param name="e">Event arguments.</param>
        private void MessageEncoding_ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).MessageEncodingBoxFocused = true;
        }

        /// <summary>
        /// Handle security policy combo box got focus event.
        /// Set flag to check if the security policy combo box was clicked - manual connection.
        /// </summary>
        /// <param name="sender">Event sender (ComboBox instance).</param>
        /// <param name="e">Event arguments.</param>
        private void SecurityPolicy_ComboBox(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as SessionConnectViewModel).SecurityPolicyBoxFocused = true;
        }

        /// <summary>
        /// Handle tree view got focus event.
        /// Auto focus discovery items: change the selected item.
        /// </summary>
        /// <param name="sender">Event sender (TreeView instance).</param>
        /// <param name="e">Event arguments.</param>
        private void TreeView_GotFocus(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            // Reselection happens only for server entries created under the add-server node. Focus
            // moving into such an entry pushes the tree's current selection back into the view
            // model.
            if ((treeViewItem != null)
                && (treeViewItem.Header != null)
                && (treeViewItem.Header is UaServerDisplayItem)
                && ((treeViewItem.Header as UaServerDisplayItem).ParentNode is AddUaServerDisplayItem))
            {
                (this.ViewModel as SessionConnectViewModel).SelectedItem = (sender as TreeView).SelectedItem as SessionConnectDisplayItem;
            }
        }
        #endregion
    }
}
