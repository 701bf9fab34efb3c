/*
 * Adapts delegates to WPF's ICommand: Execute passes its parameter to the ExecuteAction handlers,
 * and CanExecute asks CanExecuteAction.
 */
using System;
using System.Windows.Input;

namespace Teaching.VideoPlayer
{
    public class CustomCommand : ICommand
    {
        #region 事件定义

        public event EventHandler CanExecuteChanged;

        #endregion
            
        #region Invoke方法

        /// <summary>
        /// Returns false when no handler is attached; with several handlers, only the last one's
        /// result counts.
        /// </summary>
        public bool CanExecute(object parameter) => CanExecuteAction?.Invoke(parameter) == true;
        public void Execute(object parameter) => ExecuteAction?.Invoke(parameter);

        #endregion

        #region 委托

        public event Action<object> ExecuteAction;

        public event Func<object, bool> CanExecuteAction;

        #endregion
    }
}
