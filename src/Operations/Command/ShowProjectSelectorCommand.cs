/*
 * Opens the TFS team project picker and, on OK, connects to the chosen collection and project. The
 * UI is reset when that choice differs from the server and project the view model holds. Branch
 * information is then loaded on a background task, bracketed by started and ended events that are
 * raised the same way as for release notes.
 */
using System;
using System.Windows.Input;
using System.Windows.Forms;
using TeamProjectPicker = Microsoft.TeamFoundation.Client.TeamProjectPicker;
using TeamProjectPickerMode = Microsoft.TeamFoundation.Client.TeamProjectPickerMode;
using TFSChangeLog.DataAccess;
using TFSChangeLog.ViewModel;
using TFSChangeLog.DataModel;
using System.Threading;
using TFSChangeLog.Operations.Services;
using System.Threading.Tasks;

namespace TFSChangeLog.Operations.Command
{
    public class ShowProjectSelectorCommand
    {
        public ICommand ShowProjectSelector { get; private set; }

        MainWindowViewModel m_ViewModel;
        public ShowProjectSelectorCommand(MainWindowViewModel viewModel)
        {
            m_ViewModel = viewModel;
            GenerateCommand();
        }

        private void GenerateCommand()
        {
            ShowProjectSelector = new RelayCommand(OnShowProjectSelector);
        }

        private void OnShowProjectSelector(object context)
        {
            // The using block disposes the picker after the dialog closes.
            using (TeamProjectPicker tpp = new TeamProjectPicker(TeamProjectPickerMode.SingleProject, false))
            { 

                DialogResult result = tpp.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // In SingleProject mode, SelectedProjects holds the one chosen project.
                    TFSConnection.ConnectToTFS(tpp.SelectedTeamProjectCollection.Uri.ToString(), tpp.SelectedProjects[0].Name);
                    // Picking the same server and project again keeps the existing UI items.
                    if (m_ViewModel.TFSServerName != tpp.SelectedTeamProjectCollection.Uri.ToString() || m_ViewModel.TFSProjectName != tpp.SelectedProjects[0].Name)
                    {
                        m_ViewModel.ResetAllUIItems();
                    }
                    ProgressDialogViewModel viewModel = m_ViewModel.progressDialogViewModel;
                    int[] singleIterationList = { 0 };
 
                    viewModel.ResetViewModel();
                    viewModel.TokenSource = new CancellationTokenSource();

                    m_ViewModel.RaiseProjectSelectionWorkStartedEvent();

                    // The token passed to StartNew only stops a task that has not yet started; the
                    // running walk checks the same token through the progress dialog view model.
                    var task = Task.Factory.StartNew(() => SelectProjectService.DoWork(singleIterationList, m_ViewModel.progressDialogViewModel), viewModel.TokenSource.Token);
                    task.ContinueWith((t) => m_ViewModel.RaiseProjectSelectionWorkEndedEvent(), TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }
    }
}
