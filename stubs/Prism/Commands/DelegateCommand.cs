// Stand-in for Prism 4's Microsoft.Practices.Prism.Commands.DelegateCommand<T> (not served by any registry).
using System;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command whose parameter is handed to the delegates as T. Without a can-execute delegate it can always execute.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod((T)o))
        {
        }

        public bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }

        public void Execute(T parameter)
        {
            base.Execute(parameter);
        }
    }
}
