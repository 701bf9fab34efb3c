using System;
using System.Windows.Input;

namespace JalleRenControlLibrary.ViewModel
{
    /// <summary>
    /// ICommand that wraps an Action and ignores the command parameter. With no canExecute delegate
    /// it is always enabled.
    /// </summary>
    public class DeletgateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DeletgateCommand(Action executeMethod): this(executeMethod, null)
        {

        }

        public DeletgateCommand(Action executeMethod,Func<bool> canExecuteMethod)
        {
            // Execute is required; canExecute may be null.
            if(executeMethod == null)
            {
                throw new ArgumentNullException("executeMetnod");
            }
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute()
        {
            return _canExecuteMethod == null || _canExecuteMethod();
        }
        public void Execute()
        {
            _executeMethod?.Invoke();
        }


        public bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested, so WPF re-runs CanExecute on its own
        /// requery passes and no manual raise is needed.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
