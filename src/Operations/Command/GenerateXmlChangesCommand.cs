/*
 * Wraps file changes generation as a WPF command on the main window view model. Execute raises an
 * error event and stops on empty extensions or a reversed range. Otherwise it resets the progress
 * dialog, raises work-started, runs GenerateXmlChangesService on a pool thread and raises
 * work-ended when that task ends.
 */
using TFSChangeLog.ViewModel;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using TFSChangeLog.Operations.Services;

namespace TFSChangeLog.Operations.Command
{
    public class GenerateXmlChangesCommand
    {
        public ICommand GenerateXMLChanges { get; private set; }
        MainWindowViewModel m_ViewModel;
        public GenerateXmlChangesCommand(MainWindowViewModel viewModel)
        {
            m_ViewModel = viewModel;
            GenerateCommand();
        }

        private void GenerateCommand()
        {
            GenerateXMLChanges = new RelayCommand(OnGenerateXmlChanges, CanGenerateXmlChanges);
        }

        private bool CanGenerateXmlChanges(object o)
        {
            return m_ViewModel.CanExecuteGenerateFileChanges;
        }

        private void OnGenerateXmlChanges(object context)
        {
            // The extensions pick the files, so without them there is nothing to collect.
            if (string.IsNullOrEmpty(m_ViewModel.FileExtension))
            {
                m_ViewModel.RaiseEmptyFileExtensionError();
                return;
            }
            // Equal ids pass, so a one change set range such as 5 to 5 is allowed.
            if (m_ViewModel.SelectedFromChangeSet.FromChangesetID > m_ViewModel.SelectedToChangeSet.ToChangesetID)
            {
                m_ViewModel.RaiseChangeSetSelectionError();
                return;
            }
            ProgressDialogViewModel viewModel = m_ViewModel.progressDialogViewModel;
            // One element, so the service's Parallel.ForEach runs the work once.
            int[] singleIterationList = { 0 };

            viewModel.ResetViewModel();
            viewModel.TokenSource = new CancellationTokenSource();

            m_ViewModel.RaiseGenerateXmlChangesWorkStartedEvent();

            var task = Task.Factory.StartNew(() => GenerateXmlChangesService.DoWork(singleIterationList, m_ViewModel), viewModel.TokenSource.Token);
            // This runs however the task ended, on the context captured here, so Execute needs a
            // synchronization context such as the UI thread's.
            task.ContinueWith((t) => m_ViewModel.RaiseGenerateXmlChangesWorkEndedEvent(), TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
