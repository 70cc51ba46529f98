namespace Calrito.Opc.Client
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Calrito.Opc.Client.ConfigurationBrowse;
    using Calrito.Opc.Client.Interfaces.ViewModel;
    using Calrito.Opc.Client.UIModel.MVVM;
    using global::Opc.Ua;
    using Unity;

    /// <summary>
    /// The main window: menu, toolbar, status bar and busy spinner around four panes of tabs (left,
    /// middle for the documents, bottom, right) in which it hosts the views the shell's view model opens.
    /// </summary>
    public partial class Shell : Window, IShell
    {
        private readonly IUnityContainer _container;
        private readonly ShellViewModel _shellViewModel;

        public Shell(IUnityContainer container)
        {
            InitializeComponent();
            _container = container;
            _shellViewModel = (ShellViewModel)container.Resolve<IShellViewModel>();
            DataContext = _shellViewModel;
            _shellViewModel.Shell = this;
            foreach (var pane in new[] { LeftPane, MiddlePane, BottomPane, RightPane })
            {
                pane.SelectionChanged += Pane_SelectionChanged;
            }
        }

        /// <summary>
        /// The view model of a tab brought forward is told that its window is active.
        /// </summary>
        private void Pane_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tab = e.OriginalSource == sender ? ((TabControl)sender).SelectedItem as TabItem : null;
            if (tab != null)
            {
                ((IViewModel)tab.Header).WindowActivated();
            }
        }

        private TabControl Pane(ViewsPaneLocation location)
        {
            switch (location)
            {
                case ViewsPaneLocation.Left: return LeftPane;
                case ViewsPaneLocation.Right: return RightPane;
                case ViewsPaneLocation.Bottom: return BottomPane;
                default: return MiddlePane;
            }
        }

        private TabItem TabOf(IViewModel viewModel)
        {
            return new[] { LeftPane, MiddlePane, BottomPane, RightPane }.SelectMany(pane => pane.Items.Cast<TabItem>()).FirstOrDefault(tab => tab.Header == viewModel);
        }

        public void Open(IViewModel viewModel, ViewsPaneLocation paneLocation, bool isActive)
        {
            TabItem tab = TabOf(viewModel);
            if (tab == null)
            {
                var view = (FrameworkElement)_shellViewModel.ResolveView(viewModel);
                view.IsKeyboardFocusWithinChanged += (sender, e) =>
                {
                    if ((bool)e.NewValue)
                    {
                        viewModel.WindowActivated();
                    }
                };
                tab = new TabItem { Header = viewModel, HeaderTemplate = (DataTemplate)FindResource("PaneHeader"), Content = view };
                Pane(paneLocation).Items.Add(tab);
                viewModel.CloseViewRequested += ViewModel_CloseViewRequested;
                viewModel.WindowOpened();
            }

            if (isActive)
            {
                tab.IsSelected = true;
                viewModel.WindowActivated();
            }
        }

        public void Close(IViewModel viewModel)
        {
            TabItem tab = TabOf(viewModel);
            if (tab != null)
            {
                // The view is let go, so that a view the container keeps can be hosted again.
                tab.Content = null;
                ((TabControl)tab.Parent).Items.Remove(tab);
                viewModel.CloseViewRequested -= ViewModel_CloseViewRequested;
                _shellViewModel.NotifyCloseViewFor(viewModel);
            }
        }

        public void ActivateFirstDocument()
        {
            TabItem first = MiddlePane.Items.Cast<TabItem>().FirstOrDefault();
            if (first != null)
            {
                first.IsSelected = true;
                ((IViewModel)first.Header).WindowActivated();
            }
        }

        /// <summary>
        /// Shows the node picker modally over the selected session's data types; its view model tells
        /// whether and what was picked.
        /// </summary>
        public INodeIdPickerViewModel ShowNodeIdPickerForDataType()
        {
            var picker = (NodeIdPickerViewModel)_container.Resolve<INodeIdPickerViewModel>();
            picker.StartNodeId = DataTypeIds.BaseDataType;
            picker.Initialize(_shellViewModel);
            var view = (Window)_shellViewModel.ResolveView(picker);
            picker.CloseViewRequested += (sender, e) => view.Close();
            view.ShowDialog();
            return picker;
        }

        private void ViewModel_CloseViewRequested(object sender, EventArgs e)
        {
            Close((IViewModel)sender);
        }

        /// <summary>
        /// The window closes only when the project does.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !_shellViewModel.CloseProject();
            base.OnClosing(e);
        }
    }
}
