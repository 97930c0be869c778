using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using TFSChangeLog.DataAccess;
using TFSChangeLog.ViewModel;
using Xunit;

// The program keeps its connection and settings in static members, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TFSChangeLog.Tests
{
    /// <summary>
    /// Connects to the sample collection of the Team Foundation stand-in, as the command prompt run does.
    /// </summary>
    internal static class Sample
    {
        public static readonly string Address = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleCollection.xml")).AbsoluteUri;

        public static MainWindowViewModel Connect(string projectName = "Alpha")
        {
            TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt = true;
            TFSConnection.ConnectToTFS(Address, projectName);
            MainWindowViewModel viewModel = new MainWindowViewModel();
            viewModel.progressDialogViewModel.TokenSource = new CancellationTokenSource();
            return viewModel;
        }

        /// <summary>The branch's change sets loaded and a range chosen, as the window's combo boxes would.</summary>
        public static MainWindowViewModel SelectRange(string branch, int from, int to)
        {
            MainWindowViewModel viewModel = Connect();
            var changeSets = ChangeSetDataAccess.GetChangesets(branch);
            viewModel.TFSProjectSelectedBranchName = branch;
            viewModel.ToChangeSets = new ObservableCollection<ToChangeSetViewModel>(changeSets.Select(c => new ToChangeSetViewModel(c)));
            viewModel.SelectedFromChangeSet = new FromChangeSetViewModel(changeSets.Single(c => c.ChangesetId == from));
            viewModel.SelectedToChangeSet = viewModel.ToChangeSets.Single(c => c.ToChangesetID == to);
            return viewModel;
        }
    }
}
