/*
 * Loads the branch tree for the current TFS connection and copies it into the main window view
 * model, together with the server URL, project name and current user. DoWork runs
 * GetBranchInformation once for each array element under the progress dialog's cancellation token,
 * and reports cancellation or any other error through the WPF dispatcher. GetBranchInformation
 * posts a progress message first when a UI is present, then drops the queried tree if cancellation
 * was requested meanwhile. The server and project values are read from TFSConnection's static
 * fields, so they reflect the last successful connect.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TFSChangeLog.ViewModel;
using System.Windows;
using System.Windows.Threading;
using TFSChangeLog.DataAccess;

namespace TFSChangeLog.Operations.Services
{
    public static class SelectProjectService
    {
        public static void DoWork(Int32[] singleIterationList, ProgressDialogViewModel viewModel)
        {
            ParallelOptions parallelOption = new ParallelOptions();

            // Cancelling through the progress dialog's TokenSource makes Parallel.ForEach stop
            // starting iterations and throw OperationCanceledException, which is caught below.
            parallelOption.CancellationToken = viewModel.TokenSource.Token;

            try
            {
                // The element values are ignored, so only the array's length matters: a
                // three-element array runs the full branch query three times, possibly
                // concurrently, against the same view models.
                Parallel.ForEach(singleIterationList, parallelOption, t => 
                    {
                        SelectProjectService.GetBranchInformation(viewModel); 
                    });
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends by showing the cancellation text, marshalled to the UI thread.
                Action showDescription = viewModel.ShowCancellationMessage;
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, showDescription);
            }
            catch (Exception ex)
            {
                // Any other failure is shown with its own message, so it is not taken for a cancel.
                Action showError = () => MessageBox.Show(ex.GetBaseException().Message, "Branch List Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, showError);
            }
        }

        public static void GetBranchInformation(ProgressDialogViewModel p_ViewModel)
        {
            MainWindowViewModel viewModel = p_ViewModel.GetMainWindowViewModel();

            TFSChangeLog.DataModel.Branch objBranch = null;

            if (!TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt)
            {
                // Skipped in command prompt mode, where no dispatcher-driven progress dialog is
                // shown.
                SetProgressBarMessage(p_ViewModel);
            }
            
            objBranch = BranchDataAccess.GetBranchTree(viewModel);

            // The cancellation check only applies with a UI; from the command prompt the queried
            // tree is always applied.
            if (!TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt)
            {
                if (p_ViewModel.TokenSource.Token.IsCancellationRequested) return;
            }

            // The tree is applied before the server, project and user values, so all four come
            // from the same pass.
            viewModel.UpdateBranchTreeStructure(objBranch);
            viewModel.TFSServerName = TFSConnection.GetTFSServerURL();
            viewModel.TFSProjectName = TFSConnection.GetTFSSelectedProjectName();
            viewModel._currentUser = CurrentUserDataAccess.GetAuthenticatedCurrentUserIdentity();
        }

        private static void SetProgressBarMessage(ProgressDialogViewModel viewModel)
        {
            string m_message = @"Quering TFS for Branch List";

            Action<string> action = viewModel.SetProgressMessage;
            try
            {
                // Invoke blocks this worker until the UI thread has set the message; any failure
                // is swallowed so the branch query still runs.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action, m_message);
            }
            catch (Exception)
            {

            }
        }
    }
}
