using System;
using System.Windows.Input;

namespace JalleRen.Controls.ViewModel
{
    /// <summary>
    /// ICommand over an action that takes the command parameter as a T.
    /// </summary>
    public class DeletgateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DeletgateCommand(Action<T> executeMethod) : this(executeMethod, null)
        {
        }

        public DeletgateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this._executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this._canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command can always run. The cast throws when the parameter
            // is not a T, and for a value-type T a null parameter throws.
            return this._canExecuteMethod == null || this._canExecuteMethod((T)parameter);
        }

        public void Execute(object parameter)
        {
            this._executeMethod((T)parameter);
        }

        event EventHandler ICommand.CanExecuteChanged
        {
            // CanExecute is re-queried only when WPF raises RequerySuggested; this command has no
            // way to raise it itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
