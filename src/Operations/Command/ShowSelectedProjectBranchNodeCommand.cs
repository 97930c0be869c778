/*
 * Wraps branch node selection as a WPF command. Execute resets the progress dialog and gives it a
 * new cancellation token source. It then raises the branch-node work-started event, runs
 * SelectBranchNodeService once on a pool thread, and raises work-ended on the calling context when
 * the task ends.
 */
using TFSChangeLog.ViewModel;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using TFSChangeLog.Operations.Services;

namespace TFSChangeLog.Operations.Command
{
    public class ShowSelectedProjectBranchNodeCommand
    {
        public ICommand ShowSelectedProjectBranchNode { get; private set; }
        MainWindowViewModel m_ViewModel;
        public ShowSelectedProjectBranchNodeCommand(MainWindowViewModel viewModel)
        {
            m_ViewModel = viewModel;
            GenerateCommand();
        }

        private void GenerateCommand()
        {
            // No canExecute predicate, so the command is always enabled.
            ShowSelectedProjectBranchNode = new RelayCommand(OnShowSelectedProjectBranchNode);
        }

        private void OnShowSelectedProjectBranchNode(object context)
        {
            ProgressDialogViewModel viewModel = m_ViewModel.progressDialogViewModel;
            int[] singleIterationList = { 0 };

            viewModel.ResetViewModel();
            viewModel.TokenSource = new CancellationTokenSource();

            m_ViewModel.RaiseProjectBranchNodeWorkStartedEvent();

            // The token only keeps the task from starting when it is already cancelled before the
            // start.
            var task = Task.Factory.StartNew(() => SelectBranchNodeService.DoWork(singleIterationList, m_ViewModel), viewModel.TokenSource.Token);
            task.ContinueWith((t) => m_ViewModel.RaiseProjectBranchNodeWorkEndedEvent(), TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
