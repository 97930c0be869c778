/*
 * Loads the changesets of the branch selected in the main window's branch tree into the view
 * model's From and To collections, then turns the generate controls on or off. DoWork calls
 * GetChangeSetInformation once per element of the passed array through Parallel.ForEach, under the
 * progress dialog's cancellation token. It reports cancellation or any other error on the UI
 * thread. GetChangeSetInformation first finds the selected branch name by a depth-first walk of
 * FirstGeneration. It then queries TFS, checking the token between steps. Bound collections are
 * changed through the WPF dispatcher in GUI mode and directly when running from the command
 * prompt.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.TeamFoundation.VersionControl.Client;
using TFSChangeLog.DataAccess;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog.Operations.Services
{
    public static class SelectBranchNodeService
    {
        #region DoWork
        public static void DoWork(int[] singleIterationList, MainWindowViewModel m_ViewModel)
        {
            ParallelOptions options = new ParallelOptions();
            // TokenSource must be created before DoWork is called; this line is outside the try,
            // so a null source throws to the caller.
            options.CancellationToken = m_ViewModel.progressDialogViewModel.TokenSource.Token;
            try
            {
                // ForEach stops starting iterations once the token is cancelled and then throws
                // OperationCanceledException, but iterations already running go on, which is why
                // GetChangeSetInformation polls the token itself.
                Parallel.ForEach(singleIterationList, options, (t) => GetChangeSetInformation(m_ViewModel));
            }
            catch (OperationCanceledException)
            {
                var action = new Action(m_ViewModel.progressDialogViewModel.ShowCancellationMessage);
                // Invoke is synchronous, so DoWork returns only after the message has been shown
                // on the UI thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
            catch (Exception ex)//Got this is exception in real machine not in virtual machine.
            {
                // Any other exception is shown with its own message, so it is not taken for a
                // cancellation.
                var action = new Action(() => MessageBox.Show(ex.GetBaseException().Message, "ChangeSet List Error", MessageBoxButton.OK, MessageBoxImage.Error));
                // An exception thrown inside an iteration reaches this catch wrapped in an
                // AggregateException; GetBaseException unwraps it to the innermost exception so
                // its message is the one shown.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
        #endregion

        #region GetChangeSetInformation
        public static void GetChangeSetInformation(MainWindowViewModel m_ViewModel)
        {
            // Sets TFSProjectSelectedBranchName, which stays empty when no node is selected.
            GetSelectedBranch(m_ViewModel);
                var viewModel = m_ViewModel.progressDialogViewModel;
            if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
            {
                    // GUI mode only, since the message is passed through Application.Current's
                    // dispatcher.
                    SetProgressBarMessage(viewModel);
            }

            // An empty name or the ROOTPLACEHOLDER node skips everything below, so the collections
            // and enable flags keep their previous values.
            if (m_ViewModel.TFSProjectSelectedBranchName != string.Empty &&
                m_ViewModel.TFSProjectSelectedBranchName != "ROOTPLACEHOLDER")
            {
                // The token is checked before and after each server query, so a cancel during a
                // query returns before any collection is touched.
                if (m_ViewModel.progressDialogViewModel.TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                var fromChangeSetList = ChangeSetDataAccess.GetChangesets(m_ViewModel.TFSProjectSelectedBranchName);
                if (m_ViewModel.progressDialogViewModel.TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                // A second, identical query for the same branch feeds the To list, so each
                // collection is filled from its own result.
                var toChangeSetList = ChangeSetDataAccess.GetChangesets(m_ViewModel.TFSProjectSelectedBranchName);
                if (m_ViewModel.progressDialogViewModel.TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                // Created here on the worker thread if missing; later changes in GUI mode go
                // through the dispatcher.
                if (m_ViewModel.FromChangeSets == null)
                    m_ViewModel.FromChangeSets = new ObservableCollection<FromChangeSetViewModel>();
                if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
                {
                    // A bound ObservableCollection raises CollectionChanged, and WPF rejects such
                    // changes from a thread other than the one that owns the view, so Clear and
                    // Add are marshalled.
                    Action action = new Action(m_ViewModel.FromChangeSets.Clear);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
                }
                else
                {
                    m_ViewModel.FromChangeSets.Clear();
                }

                #region Populate the From Change Sets

                if (fromChangeSetList != null)
                {
                    foreach (Changeset changeSet in fromChangeSetList)
                    {
                        if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
                        {
                            // Each Add is a separate synchronous dispatcher round trip; the
                            // FromChangeSetViewModel is built on the worker thread and passed as
                            // the argument.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<FromChangeSetViewModel>(m_ViewModel.FromChangeSets.Add), new FromChangeSetViewModel(changeSet));
                        }
                        else
                        {
                            m_ViewModel.FromChangeSets.Add(new FromChangeSetViewModel(changeSet));
                        }
                    }
                }
                // Selects the last From item and the first To item; with three changesets, From
                // selects index 2 and To selects index 0.
                if (m_ViewModel.FromChangeSets != null && m_ViewModel.FromChangeSets.Count > 0)
                {
                    m_ViewModel.FromChangeSets[(m_ViewModel.FromChangeSets.Count - 1)].IsSelected = true;
                    // Raised from the worker thread after the selection is set, before
                    // SelectedFromChangeSet is assigned.
                    m_ViewModel.OnPropertyChanged("FromChangeSets");
                    m_ViewModel.SelectedFromChangeSet = m_ViewModel.FromChangeSets[(m_ViewModel.FromChangeSets.Count - 1)];
                }
                #endregion

                #region Populate the To Change Sets
                if (m_ViewModel.ToChangeSets == null)
                    m_ViewModel.ToChangeSets = new ObservableCollection<ToChangeSetViewModel>();

                if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
                {
                    Action action = new Action(m_ViewModel.ToChangeSets.Clear);
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
                }
                else
                {
                    m_ViewModel.ToChangeSets.Clear();
                }

                if (toChangeSetList != null)
                {
                    foreach (Changeset changeSet in toChangeSetList)
                    {
                        if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action<ToChangeSetViewModel>(m_ViewModel.ToChangeSets.Add), new ToChangeSetViewModel(changeSet));
                        }
                        else
                        {
                            m_ViewModel.ToChangeSets.Add(new ToChangeSetViewModel(changeSet));
                        }
                    }
                    // Unlike the From side, this selection sits inside the null check of the query
                    // result, so a null To result leaves no To item selected.
                    if (m_ViewModel.ToChangeSets != null && m_ViewModel.ToChangeSets.Count > 0)
                    {
                        m_ViewModel.ToChangeSets[0].IsSelected = true;
                        m_ViewModel.OnPropertyChanged("ToChangeSets");
                        m_ViewModel.SelectedToChangeSet = m_ViewModel.ToChangeSets[0];
                    }
                }
                // Generation is enabled only when both lists have items; IsTxtFileEnabled is set
                // to true in both branches.
                if (m_ViewModel.FromChangeSets.Count > 0 && m_ViewModel.ToChangeSets.Count > 0)
                {
                    m_ViewModel.CanExecuteGenerateReleaseNotes = true;
                    m_ViewModel.IsFromChangeSetsEnabled = true;
                    m_ViewModel.IsToChangeSetsEnabled = true;
                    m_ViewModel.IsTxtFileEnabled = true;
                    m_ViewModel.CanExecuteGenerateFileChanges = true;
                }
                else
                {
                    m_ViewModel.CanExecuteGenerateReleaseNotes = false;
                    m_ViewModel.IsFromChangeSetsEnabled = false;
                    m_ViewModel.IsToChangeSetsEnabled = false;
                    m_ViewModel.IsTxtFileEnabled = true;
                    m_ViewModel.CanExecuteGenerateFileChanges = false;
                }
                #endregion
            }
        }
        #endregion

        #region GetSelectedBranch
        /// <summary>
        /// Visits nodes depth first and does not search below a selected node. A match found in a
        /// subtree does not stop the outer loop, so a selected node found later overwrites it, and
        /// the name ends as the last selected node visited.
        /// </summary>
        private static void GetSelectedBranch(MainWindowViewModel m_ViewModel)
        {
            // Reset first, so with no selected node the name is empty and GetChangeSetInformation
            // loads nothing.
            m_ViewModel.TFSProjectSelectedBranchName = string.Empty;
            ViewModel.BranchViewModel firstGenerationItem;
            for (int i = 0; i < m_ViewModel.FirstGeneration.Count; i++)
            {
                firstGenerationItem = m_ViewModel.FirstGeneration[i];
                if (firstGenerationItem.IsSelected)
                {
                    m_ViewModel.TFSProjectSelectedBranchName = firstGenerationItem.Name;
                    break;
                }
                if (firstGenerationItem.Children.Count > 0)
                {
                    GetSelectedBranch(m_ViewModel, firstGenerationItem.Children);
                }
            }
        }

        /// <summary>
        /// Recursive step over one level of children; break leaves only this level's loop, and the
        /// caller goes on with its own siblings.
        /// </summary>
        private static void GetSelectedBranch(MainWindowViewModel m_ViewModel, IEnumerable<BranchViewModel> childBranchesCollection)
        {
            foreach (ViewModel.BranchViewModel childBranch in childBranchesCollection)
            {
                if (childBranch.IsSelected)
                {
                    m_ViewModel.TFSProjectSelectedBranchName = childBranch.Name;
                    break;
                }
                if (childBranch.Children.Count > 0)
                {
                    GetSelectedBranch(m_ViewModel, childBranch.Children);
                }
            }
        }
        #endregion

        #region SetProgressBarMessage
        private static void SetProgressBarMessage(ProgressDialogViewModel viewModel)
        {
            // Shown in the progress dialog through SetProgressMessage, which runs on the UI
            // thread.
            string message = "Quering TFS for ChangeSet List";
            var action = new Action<string>(viewModel.SetProgressMessage);
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action, message);
        }
        #endregion
    }

}
