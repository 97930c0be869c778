using System;
using System.Windows.Input;

namespace TFSChangeLog.Operations.Command
{
    /// <summary>
    /// An ICommand that hands Execute and CanExecute to the delegates it is built with.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        /// <summary>
        /// Without canExecute the command can always execute.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            m_Execute(parameter);
        }

        #endregion
    }
}
