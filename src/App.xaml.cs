/*
 * Starts the app in one of two ways: as a window bound to a new MainWindowViewModel, or, when
 * given a settings file, headless. The headless path reads that XML file into a TFSChangeLogConfig
 * and connects to TFS. It then drives the same services as the window, in order: load branches,
 * select the configured branch, load its change sets, pick the range, and generate the output. The
 * one view model carries state from each call to the next, and the process ends with exit code 0
 * or 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using TFSChangeLog.DataAccess;
using TFSChangeLog.Operations.Services;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Started with a settings file: the same work runs without a window.
            if (e.Args.Length > 0)
            {
                // Shutdown ends the process with the returned code, and the return skips creating
                // the window.
                Shutdown(RunFromCommandPrompt(e.Args[0]));
                return;
            }

            MainWindow mw = new MainWindow();
            MainWindowViewModel vm = new MainWindowViewModel();
            mw.DataContext = vm;
            mw.Show();
        }

        /// <summary>
        /// Writes the release notes, and the file changes when extensions are given, for the
        /// TFSChangeLogConfig in the file; returns the exit code.
        /// </summary>
        private static int RunFromCommandPrompt(string configFileName)
        {
            // Set first, so it is in place for every later call in this run.
            TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt = true;
            try
            {
                TFSChangeLogConfig config;
                using (var reader = new StreamReader(configFileName))
                {
                    // A missing or malformed file throws here, and the catch below turns that into
                    // exit code 1.
                    config = (TFSChangeLogConfig)new XmlSerializer(typeof(TFSChangeLogConfig)).Deserialize(reader);
                }

                TFSConnection.ConnectToTFS(config.ServerPath, config.ProjectName);
                if (!TFSConnection.CheckIfProjectExist(config.ProjectName))
                {
                    Console.WriteLine("ERROR                  : Team project \"{0}\" not found in \"{1}\"", config.ProjectName, config.ServerPath);
                    return 1;
                }

                MainWindowViewModel vm = new MainWindowViewModel();
                // The branch walk reads this token to check for cancellation, so a fresh source
                // that is never cancelled lets the whole tree load.
                vm.progressDialogViewModel.TokenSource = new CancellationTokenSource();
                SelectProjectService.GetBranchInformation(vm.progressDialogViewModel);
                // The configured branch is marked selected before change sets are fetched for the
                // selection.
                SelectBranch(vm.FirstGeneration, config.BranchPath);
                SelectBranchNodeService.GetChangeSetInformation(vm);
                // As in the window, nothing is generated for a branch without change sets.
                if (!vm.CanExecuteGenerateReleaseNotes)
                {
                    Console.WriteLine("ERROR                  : No change sets found for branch \"{0}\"", config.BranchPath);
                    return 1;
                }

                // 0 keeps the preselected ends: the oldest and the newest change set.
                if (config.StartFromChangeSet != 0)
                    vm.SelectedFromChangeSet = vm.FromChangeSets.First(c => c.FromChangesetID == config.StartFromChangeSet);
                // First throws when the configured ID is not in the list, for either end, and the
                // catch turns that into exit code 1.
                if (config.EndTochangeSet != 0)
                    vm.SelectedToChangeSet = vm.ToChangeSets.First(c => c.ToChangesetID == config.EndTochangeSet);
                // A range from 120 to 95, for example, is rejected here, just as the window
                // rejects it.
                if (vm.SelectedFromChangeSet.FromChangesetID > vm.SelectedToChangeSet.ToChangesetID)
                {
                    Console.WriteLine("ERROR                  : Start From ChangeSet ({0}) should be less then End To ChangeSet ({1})",
                        vm.SelectedFromChangeSet.FromChangesetID, vm.SelectedToChangeSet.ToChangesetID);
                    return 1;
                }

                GenerateReleaseNotesService.GenerateReleaseNotes(vm);
                // A null or empty FileExtensions value produces only the release notes.
                if (!string.IsNullOrEmpty(config.FileExtensions))
                {
                    vm.FileExtension = config.FileExtensions;
                    GenerateXmlChangesService.GenerateXmlChanges(vm);
                }
                TFSConnection.DisconnectToTFS();
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure prints only its message and yields exit code 1.
                Console.WriteLine("ERROR                  : {0}", ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Walks the whole tree depth first and sets IsSelected on every node, so any earlier
        /// selection is cleared. The compare is exact and case-sensitive: "$/P/Main" selects only a
        /// node with that full path, "$/P/main" selects nothing, and duplicate names would all be
        /// selected.
        /// </summary>
        private static void SelectBranch(IEnumerable<BranchViewModel> branches, string branchPath)
        {
            foreach (BranchViewModel branch in branches)
            {
                branch.IsSelected = branch.Name == branchPath;
                SelectBranch(branch.Children, branchPath);
            }
        }
    }
}
