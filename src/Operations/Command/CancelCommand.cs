/*
 * Binds a progress dialog's cancel button to cancellation: it cancels the view model's token
 * source once and then asks the view model to show its cancellation message.
 */
using System;
using System.Windows.Input;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog.Operations.Command
{
    public class CancelCommand : ICommand
    {
        ProgressDialogViewModel m_ViewModel;
        public CancelCommand(ProgressDialogViewModel viewModel)
        {
            m_ViewModel = viewModel;
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute by
            // itself, although the answer is always true here.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // Later presses after the first cancellation return here, so Cancel and the message
            // run only once.
            if (m_ViewModel.IsCancelled)
            {
                return;
            }
            if (m_ViewModel.TokenSource == null)
            {
                throw new ApplicationException("progressDialogViewModel.TokenSource property is null");
            }
            // With true, the first exception thrown by a registered callback propagates at once
            // and the remaining callbacks are skipped.
            m_ViewModel.TokenSource.Cancel(true);
            m_ViewModel.ShowCancellationMessage();
        }

        #endregion
    }
}
