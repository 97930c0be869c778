/*
 * Exposes the window's release-notes command, enabled by CanExecuteGenerateReleaseNotes. It checks
 * the change-set range and resets the progress dialog with a new cancellation source. It then
 * raises the started event, runs GenerateReleaseNotesService.DoWork on a background task, and
 * raises the ended event on the UI thread afterwards.
 */
using TFSChangeLog.ViewModel;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using TFSChangeLog.Operations.Services;

namespace TFSChangeLog.Operations.Command
{
    public class GenerateReleaseNotesCommand
    {
        public ICommand GenerateReleaseNotes { get; private set; }
        MainWindowViewModel m_ViewModel;
        public GenerateReleaseNotesCommand(MainWindowViewModel viewModel)
        {
            m_ViewModel = viewModel;
            GenerateCommand();
        }

        private void GenerateCommand()
        {
            GenerateReleaseNotes = new RelayCommand(OnGenerateReleaseNotes, CanGenerateReleaseNotes);
        }

        private bool CanGenerateReleaseNotes(object o)
        {
            return m_ViewModel.CanExecuteGenerateReleaseNotes; 
        }

        private void OnGenerateReleaseNotes(object context)
        {
            // A range such as 120 to 95 raises the selection error and starts nothing.
            if (m_ViewModel.SelectedFromChangeSet.FromChangesetID > m_ViewModel.SelectedToChangeSet.ToChangesetID)
            {
                m_ViewModel.RaiseChangeSetSelectionError();
                return;
            }
            ProgressDialogViewModel viewModel = m_ViewModel.progressDialogViewModel;
            int[] singleIterationList = { 0 };

            viewModel.ResetViewModel();
            viewModel.TokenSource = new CancellationTokenSource();

            m_ViewModel.RaiseGenerateReleaseNotesWorkStartedEvent();

            var task = Task.Factory.StartNew(() => GenerateReleaseNotesService.DoWork(singleIterationList, m_ViewModel), viewModel.TokenSource.Token);
            // The continuation runs whether the task completed, faulted or was cancelled. It posts
            // to the synchronization context captured on the thread executing the command.
            task.ContinueWith((t) => m_ViewModel.RaiseGenerateReleaseNotesWorkEndedEvent(), TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
