/*
 * xUnit tests that drive the services and view models through the Sample helper. They cover
 * connecting and loading the branch tree, and querying a branch's change sets. They also write
 * release notes and file changes for the range 4 to 6 of $/Alpha/Main, refuse bad input, and
 * cancel. The release notes and file changes tests read back the files the services wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using TFSChangeLog.DataAccess;
using TFSChangeLog.Operations.Services;
using TFSChangeLog.ViewModel;
using Xunit;

namespace TFSChangeLog.Tests
{
    public class JobTests
    {
        [Fact]
        public void Connecting_loads_the_projects_live_branch_tree()
        {
            MainWindowViewModel viewModel = Sample.Connect();
            // Called directly, so the branch tree is filled on the test thread rather than through
            // a command's task.
            SelectProjectService.GetBranchInformation(viewModel.progressDialogViewModel);

            // The single top node, named ROOTPLACEHOLDER, holds the root branch Main, under which
            // Dev and then Feature follow.
            BranchViewModel root = Assert.Single(viewModel.FirstGeneration);
            Assert.Equal("ROOTPLACEHOLDER", root.Name);
            BranchViewModel main = Assert.Single(root.Children);
            Assert.Equal("$/Alpha/Main", main.Name);
            BranchViewModel dev = Assert.Single(main.Children);
            Assert.Equal("$/Alpha/Dev", dev.Name);
            Assert.Equal("$/Alpha/Feature", Assert.Single(dev.Children).Name);
            Assert.Equal(Sample.Address, viewModel.TFSServerName);
            Assert.Equal("Alpha", viewModel.TFSProjectName);
        }

        [Fact]
        public void Connecting_refuses_a_wrong_address_and_tells_which_projects_exist()
        {
            // The changed address names a collection file that is not there, and the failure must
            // surface as ApplicationException.
            Assert.Throws<ApplicationException>(() => TFSConnection.ConnectToTFS(Sample.Address.Replace("Sample", "Missing"), "Alpha"));
            Sample.Connect();
            Assert.True(TFSConnection.CheckIfProjectExist("Beta"));
            Assert.False(TFSConnection.CheckIfProjectExist("Gamma"));
        }

        [Fact]
        public void A_branchs_change_sets_come_newest_first()
        {
            Sample.Connect();
            var ids = ChangeSetDataAccess.GetChangesets("$/Alpha/Main").Select(c => c.ChangesetId);
            // Newest first, as the history returns them; change sets with nothing under the path
            // are left out.
            Assert.Equal(new[] { 7, 6, 5, 4, 2, 1 }, ids);
        }

        [Fact]
        public void Release_notes_hold_exactly_the_range_as_xml_and_html()
        {
            MainWindowViewModel viewModel = Sample.SelectRange("$/Alpha/Main", 4, 6);
            GenerateReleaseNotesService.GenerateReleaseNotes(viewModel);
            // Again, as a second press of the button: the first run must have closed the HTML file.
            GenerateReleaseNotesService.GenerateReleaseNotes(viewModel);

            XElement notes = XElement.Load(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName);
            // GetSelectedChangesets keeps the loaded order, so the range 4 to 6 comes out newest
            // first.
            Assert.Equal(new[] { 6, 5, 4 }, notes.Elements("ChangeSet").Select(c => (int)c.Element("Id")));
            string html = File.ReadAllText(TFSChangeLogStaticConfigs.TFSChangeLogHTMLFileName);
            Assert.Contains("<td>Add the build config</td>", html);
            Assert.Contains("<td>Build in release mode</td>", html);
            Assert.Contains("<td>Rename the build config</td>", html);
            Assert.DoesNotContain("Settings for 1.1", html);
        }

        [Fact]
        public void File_changes_keep_one_entry_per_item_with_the_chosen_extensions()
        {
            MainWindowViewModel viewModel = Sample.SelectRange("$/Alpha/Main", 4, 6);
            viewModel.FileExtension = ".xml";
            GenerateXmlChangesService.GenerateXmlChanges(viewModel);

            List<ContainerClass> fileChanges;
            using (var reader = new StreamReader(GenerateXmlChangesService.FileChangesFileName))
            {
                fileChanges = (List<ContainerClass>)new XmlSerializer(typeof(List<ContainerClass>)).Deserialize(reader);
            }
            // One entry for the item that started as build.xml. Entries are keyed by item id, so
            // its rename to release.xml updates LastName instead of adding an entry.
            ContainerClass entry = Assert.Single(fileChanges);
            Assert.Equal(ChangeTypeFlags.Add, entry.SourceObj.OrigChange);
            Assert.Equal("$/Alpha/Main/build.xml", entry.SourceObj.OrigName);
            Assert.Equal(4, entry.SourceObj.FromChangeSet);
            // Rename together with Edit maps to RenameEdit in ToChangeTypeFlags.
            Assert.Equal(ChangeTypeFlags.RenameEdit, entry.LastChange);
            Assert.Equal("$/Alpha/Main/release.xml", entry.LastName);
        }

        [Fact]
        public void Generating_refuses_a_reversed_range_and_empty_extensions()
        {
            MainWindowViewModel viewModel = Sample.SelectRange("$/Alpha/Main", 6, 4);
            var raised = new List<string>();
            viewModel.ChangeSetSelectionError += (s, e) => raised.Add("range");
            viewModel.EmptyFileExtensionError += (s, e) => raised.Add("extension");
            viewModel.SelectGenerateReleaseNotesWorkstarted += (s, e) => raised.Add("started");
            viewModel.SelectGenerateXmlChnagesWorkStarted += (s, e) => raised.Add("started");

            // Release notes stop at the reversed range. File changes stop earlier, at the empty
            // extensions, since that check comes first, and neither raises a started event.
            viewModel.GenerateReleaseNotes.Execute(null);
            viewModel.GenerateXmlChanges.Execute(null);

            Assert.Equal(new[] { "range", "extension" }, raised);
        }

        [Fact]
        public void Cancel_stops_the_work_and_needs_a_token_source()
        {
            MainWindowViewModel viewModel = Sample.SelectRange("$/Alpha/Main", 4, 6);
            ProgressDialogViewModel progress = viewModel.progressDialogViewModel;
            // Deleted first so the last file assertion shows that the cancelled run wrote nothing.
            File.Delete(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName);

            progress.Cancel.Execute(null);
            // Called after Cancel, so it finds the token cancelled once the change sets are
            // collected and returns before saving.
            GenerateReleaseNotesService.GenerateReleaseNotes(viewModel);

            Assert.True(progress.TokenSource.IsCancellationRequested);
            Assert.Equal("Work Cancelled.", progress.ProgressMessage);
            Assert.False(File.Exists(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName));
            // A new progress view model has no token source, and Cancel then throws.
            Assert.Throws<ApplicationException>(() => new ProgressDialogViewModel(viewModel).Cancel.Execute(null));
        }
    }
}
