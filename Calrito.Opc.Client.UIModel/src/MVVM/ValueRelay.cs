using System;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Helper class for xaml binding and lazy loading some object or enum values
    /// at the beginning there was the request for an ComboBox showing values from servicetype 
    /// the code is similar to this.
    /// the following example need the declaration of an instance of this class in a Resource of a window or dialog
    /// that can be refered from different controls on this window or dialog
    ///		<UserControl.Resources>
    ///		    <uiModel:CommandRelay x:Key="listConfigurationServiceTypes">
    ///                <i:Interaction.Behaviors>
    ///                    <uiViewModels:ComboBoxItemsInitialization />
    ///                </i:Interaction.Behaviors>
    ///            </uiModel:CommandRelay>
    ///        </UserControl.Resources>
    /// An ComboBox Control can refer to the Resourceinstance with the Itemssource binding like this without to define a converter 
    /// 		<ComboBox Grid.Column="1" Grid.Row="11" Height="25" Margin="4" Style="{StaticResource ComboBoxRedHighlightStyle}"
    ///                      ItemsSource="{<b>Binding Value, Source={StaticResource listConfigurationServiceTypes}</b>}"
    ///                      SelectedItem="{Binding Path=
    ///                     [CommandConfiguration serviceType]}" />
    /// </summary>
    public class ValueRelay : NotifyPropertyChangedObject
    {
        /// <summary>
        /// Once true, Initialize is never raised again, even if Value is later set back to null.
        /// </summary>
        private bool _isInitialized;

        private object _value;
        public event EventHandler<ValueEventArgs<object>> Initialize;

        public object Value
        {
            get
            {
                // Lazy loading: the first read of an unset Value raises Initialize. A Value
                // assigned beforehand skips the event.
                if (_value == null && !_isInitialized)
                    InitializeValue();

                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }

                // Any assignment, including null, counts as initialization.
                if (!_isInitialized)
                    _isInitialized = true;
            }
        }

        private void InitializeValue()
        {
            if (_isInitialized)
                return;

            // With no subscriber nothing is marked, so a later read tries again once a handler is
            // attached.
            if (Initialize != null)
            {
                var e = new ValueEventArgs<object>();
                Initialize(this, e);
                // Going through the setter raises PropertyChanged and sets the initialized flag
                // even if the handler left Value null. Initialize is therefore raised at most
                // once.
                Value = e.Value;
            }
        }
    }
}
