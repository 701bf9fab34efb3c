/*
 * Wraps a parameterless action and an optional guard as a WPF ICommand. The object parameter of
 * both ICommand methods is ignored, and CanExecuteChanged is wired to
 * CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace JalleRen.Controls.ViewModel
{
    public class DeletgateCommand:ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;
        public DeletgateCommand(Action executeMethod) : this(executeMethod, null)
        {
        }
        public DeletgateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if(executeMethod == null)
            {
                throw new ArgumentNullException(nameof(executeMethod));
            }
            this._executeMethod = executeMethod;
            this._canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute()
        {
            // A null guard means the command can always run.
            return this._canExecuteMethod == null ? true : this._canExecuteMethod();
        }
        public void Execute()
        {
            if (this._executeMethod != null) this._executeMethod();
        }
        public bool CanExecute(object parameter)
        {
            return this.CanExecute();
        }
        public void Execute(object parameter)
        {
            this.Execute();
        }


        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own triggers, such as input or focus changes; this class never raises the event
        /// itself.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
