using System;
using System.Windows.Input;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Helper class for Command Binding in Xaml Files. 
    /// </summary>
    public class CommandRelay : NotifyPropertyChangedObject, ICommand
    {
        private ICommand _value;

        /// <summary>
        /// An event that is triggered once the command value is accessed. 
        /// </summary>
        public event EventHandler<ValueEventArgs<ICommand>> Initialize;

        /// <summary>
        /// Gets/Sets the ICommand object associated with the command. 
        /// </summary>
        public ICommand Command
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != null)
                    _value.CanExecuteChanged -= OnWrappedCanExecuteChanged;
                _value = value;
                if (_value != null)
                    _value.CanExecuteChanged += OnWrappedCanExecuteChanged;
                OnPropertyChanged("Command");
                OnWrappedCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The wrapped command is obtained lazily on the first CanExecute or Execute. While none is
        /// available, CanExecute reports false.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            // try to ensure that the command will be properly initialized
            if (_value == null && !InitializeCommand())
                return false;

            return _value.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        private void OnWrappedCanExecuteChanged(object sender, EventArgs e)
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, e);
        }

        void ICommand.Execute(object parameter)
        {
            // When no command can be obtained, Execute does nothing.
            if (_value != null || InitializeCommand())
                _value.Execute(parameter);
        }

        private bool InitializeCommand()
        {
            if (Command != null)
                return true;

            // Unlike ValueRelay, there is no initialized flag. Initialize is raised again on every
            // call while Command stays null.
            if (Initialize != null)
            {
                var e = new ValueEventArgs<ICommand>();
                Initialize(this, e);
                Command = e.Value;
            }

            return (Command != null);
        }
    }
}
