using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.TeamFoundation.VersionControl.Client;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog.Operations.Services
{
    /// <summary>
    /// Writes the file changes of the selected change set range, for the files whose names end
    /// with one of the given extensions.
    /// </summary>
    public static class GenerateXmlChangesService
    {
        /// <summary>
        /// Separates the extensions in FileExtension; the main window's caption shows it.
        /// </summary>
        public const char FileExtensionSeparator = ',';

        /// <summary>
        /// Written beside the release notes XML.
        /// </summary>
        public static string FileChangesFileName
        {
            get { return Path.Combine(Path.GetDirectoryName(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName), "TFSChangeLogFileChanges.xml"); }
        }

        public static void DoWork(int[] singleIterationList, MainWindowViewModel m_ViewModel)
        {
            GenerateReleaseNotesService.DoWork(singleIterationList, m_ViewModel, GenerateXmlChanges);
        }

        /// <summary>
        /// Keeps one entry per item, oldest change set first: the item's first change in the range
        /// is its Source, and each later change sets LastChange and LastName.
        /// </summary>
        public static void GenerateXmlChanges(MainWindowViewModel m_ViewModel)
        {
            var viewModel = m_ViewModel.progressDialogViewModel;
            if (TFSChangeLogStaticConfigs.IsRunningFromCommandPrompt == false)
            {
                GenerateReleaseNotesService.SetProgressBarMessage(viewModel, "Collecting the File Changes");
            }
            string[] extensions = m_ViewModel.FileExtension.Split(FileExtensionSeparator)
                .Select(extension => extension.Trim()).Where(extension => extension.Length > 0).ToArray();
            var entries = new Dictionary<int, ContainerClass>();
            var fileChanges = new List<ContainerClass>();

            foreach (Changeset changeSet in GenerateReleaseNotesService.GetSelectedChangesets(m_ViewModel).OrderBy(c => c.ChangesetId))
            {
                if (viewModel.TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                foreach (Change change in changeSet.Changes)
                {
                    string name = change.Item.ServerItem;
                    if (!extensions.Any(extension => name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    ChangeTypeFlags changeType = ToChangeTypeFlags(change.ChangeType);
                    ContainerClass entry;
                    if (entries.TryGetValue(change.Item.ItemId, out entry))
                    {
                        entry.LastChange = changeType;
                        entry.LastName = name;
                    }
                    else
                    {
                        entry = new ContainerClass(new Source(changeType, name, changeSet.ChangesetId), changeType, name);
                        entries.Add(change.Item.ItemId, entry);
                        fileChanges.Add(entry);
                    }
                }
            }
            using (var writer = new StreamWriter(FileChangesFileName))
            {
                new XmlSerializer(typeof(List<ContainerClass>)).Serialize(writer, fileChanges);
            }
        }

        /// <summary>
        /// A rename that also edits is RenameEdit; an add or undelete that also edits stays an add
        /// or undelete.
        /// </summary>
        private static ChangeTypeFlags ToChangeTypeFlags(ChangeType changeType)
        {
            if (changeType.HasFlag(ChangeType.Rename))
            {
                return changeType.HasFlag(ChangeType.Edit) ? ChangeTypeFlags.RenameEdit : ChangeTypeFlags.Rename;
            }
            if (changeType.HasFlag(ChangeType.Add)) return ChangeTypeFlags.Add;
            if (changeType.HasFlag(ChangeType.Delete)) return ChangeTypeFlags.Delete;
            if (changeType.HasFlag(ChangeType.Undelete)) return ChangeTypeFlags.Undelete;
            if (changeType.HasFlag(ChangeType.Edit)) return ChangeTypeFlags.Edit;
            return ChangeTypeFlags.None;
        }
    }
}
