using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;
using TFSChangeLog.GeneralUtilities;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog.Operations.Services
{
    /// <summary>
    /// Writes the release notes of the selected change set range as XML, then as HTML through the
    /// stylesheet.
    /// </summary>
    public static class GenerateReleaseNotesService
    {
        /// <summary>
        /// The stylesheet that turns the release notes XML into HTML; it lies beside the executable.
        /// </summary>
        private const string ReleaseNotesStylesheet = "TFSChangeLog.xslt";

        #region DoWork
        public static void DoWork(int[] singleIterationList, MainWindowViewModel m_ViewModel)
        {
            DoWork(singleIterationList, m_ViewModel, GenerateReleaseNotes);
        }

        /// <summary>
        /// Runs the work once per element of singleIterationList, as SelectBranchNodeService.DoWork
        /// does; GenerateXmlChangesService runs its work through here too.
        /// </summary>
        internal static void DoWork(int[] singleIterationList, MainWindowViewModel m_ViewModel, Action<MainWindowViewModel> work)
        {
            ParallelOptions options = new ParallelOptions();
            options.CancellationToken = m_ViewModel.progressDialogViewModel.TokenSource.Token;
            try
            {
                Parallel.ForEach(singleIterationList, options, (t) => work(m_ViewModel));
            }
            catch (OperationCanceledException)
            {
                var action = new Action(m_ViewModel.progressDialogViewModel.ShowCancellationMessage);
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
            catch (Exception ex)
            {
                // A failure is shown with its own message, so it is not taken for a cancellation.
                var action = new Action(() => MessageBox.Show(ex.GetBaseException().Message, "Generate Error", MessageBoxButton.OK, MessageBoxImage.Error));
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
        #endregion

        #region GenerateReleaseNotes
        /// <summary>
        /// Writes server, project, branch and each change set of the range (id, owner, date,
        /// comment) to TFSChangeLogXMLFileName, then transforms it into TFSChangeLogHTMLFileName.
        /// </summary>
        public static void GenerateReleaseNotes(MainWindowViewModel m_ViewModel)
        {
            var viewModel = m_ViewModel.progressDialogViewModel;
            if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
            {
                SetProgressBarMessage(viewModel, "Writing the Release Notes");
            }
            List<Changeset> changeSets = GetSelectedChangesets(m_ViewModel);
            if (viewModel.TokenSource.Token.IsCancellationRequested)
            {
                return;
            }
            new XElement("ReleaseNotes",
                new XElement("Server", m_ViewModel.TFSServerName),
                new XElement("Project", m_ViewModel.TFSProjectName),
                new XElement("Branch", m_ViewModel.TFSProjectSelectedBranchName),
                from changeSet in changeSets
                select new XElement("ChangeSet",
                    new XElement("Id", changeSet.ChangesetId),
                    new XElement("Owner", changeSet.Owner),
                    new XElement("Date", changeSet.CreationDate),
                    new XElement("Comment", changeSet.Comment)))
                .Save(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName);
            if (viewModel.TokenSource.Token.IsCancellationRequested)
            {
                return;
            }
            XmlTransformUtil.SaxonTransform(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName, ReleaseNotesStylesheet);
        }
        #endregion

        #region GetSelectedChangesets
        /// <summary>
        /// The loaded change sets of the selected branch from the "Start From" to the "End To"
        /// change set, both included, newest first.
        /// </summary>
        internal static List<Changeset> GetSelectedChangesets(MainWindowViewModel m_ViewModel)
        {
            int fromChangesetID = m_ViewModel.SelectedFromChangeSet.FromChangesetID;
            int toChangesetID = m_ViewModel.SelectedToChangeSet.ToChangesetID;
            return m_ViewModel.ToChangeSets.Select(toChangeSet => toChangeSet.Changeset)
                .Where(changeSet => changeSet.ChangesetId >= fromChangesetID && changeSet.ChangesetId <= toChangesetID)
                .ToList();
        }
        #endregion

        #region SetProgressBarMessage
        internal static void SetProgressBarMessage(ProgressDialogViewModel viewModel, string message)
        {
            var action = new Action<string>(viewModel.SetProgressMessage);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action, message);
        }
        #endregion
    }
}
