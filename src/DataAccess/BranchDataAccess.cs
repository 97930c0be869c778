/*
 * Builds a Branch tree for the selected team project from TFS version control. Non-deleted root
 * branch objects under "$/project/" become children of a placeholder root, and the child branches
 * of each are queried recursively. The progress dialog's cancellation token is checked during the
 * walk, so a cancel returns whatever part of the tree has been built. The parameterless overload
 * returns only the empty placeholder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;
using TFSChangeLog.DataModel;
using TFSChangeLog.ViewModel;

namespace TFSChangeLog.DataAccess
{
    public static class BranchDataAccess
    {
        public static Branch GetBranchTree()
        {
            Branch rootBranch = new Branch() { Name = "ROOTPLACEHOLDER" };
            return rootBranch;
        }


        /// <summary>
        /// to collect tree structured branches, in case we need to pull from different structures.
        /// </summary>
        public static Branch GetBranchTree(MainWindowViewModel m_ViewModel)
        {
            ProgressDialogViewModel viewModel = m_ViewModel.progressDialogViewModel;
            string path = "$/" + TFSConnection.GetTFSSelectedProjectName();
            Microsoft.TeamFoundation.Client.TfsTeamProjectCollection tfs = TFSConnection.GetTFSConnection();

            // Without a connection the caller gets null instead of a tree.
            if (tfs != null)
            {
                VersionControlServer sourceControl = tfs.GetService<VersionControlServer>();

                return FindBranchHierarchy(sourceControl, path, viewModel);
            }
            return null;
        }

        static Branch FindBranchHierarchy(VersionControlServer sourceControl, string path, ProgressDialogViewModel viewModel)
        {
            Branch parentBranch = new Branch() { Name = "ROOTPLACEHOLDER" };
            // RecursionType.None returns only top-level branch objects; deeper levels come through
            // GetChildBranches.
            var branches = sourceControl.QueryRootBranchObjects(RecursionType.None);
            IEnumerable<BranchObject> IEroot =
                from rbo in branches
                where rbo.Properties.RootItem.IsDeleted == false
                select rbo;

            IEnumerable<BranchObject> IErbo =
                from rbo in IEroot
                where rbo.Properties.RootItem.Item.StartsWith(path + "/")
                select rbo;

            foreach (var rbo in IErbo)
            {
                if (rbo != null && rbo.Properties.RootItem.IsDeleted == false)
                {
                    Branch rootBranch = new Branch() { Name = rbo.Properties.RootItem.Item };

                    try
                    {
                        // On cancel the placeholder is returned with the roots finished so far,
                        // and the root being built is dropped. If reading the token throws, for
                        // example with no TokenSource set, the exception is swallowed and loading
                        // continues.
                        if (viewModel.TokenSource.Token.IsCancellationRequested) return parentBranch;
                    }
                    catch (Exception ex)
                    {
                    }

                    var childBranches = GetChildBranches(sourceControl, rbo, viewModel);
                    if (childBranches != null)
                    {
                        foreach (var childBranch in childBranches)
                        {

                            rootBranch.Children.Add(childBranch);
                        }
                    }
                    parentBranch.Children.Add(rootBranch);
                }
            }

            return parentBranch;
        }

        /// <summary>
        /// Returns null when a branch has no non-deleted child identifiers, which callers treat as
        /// no children. Otherwise each child is queried with its own server call and recursed into
        /// depth first.
        /// </summary>
        static ObservableCollection<Branch> GetChildBranches(VersionControlServer sourceControl, BranchObject parentBranch, ProgressDialogViewModel viewModel)
        {
            ItemIdentifier[] itemIdentifiers = parentBranch.ChildBranches;
            var IEItemIdentifiers =
                from cbo in itemIdentifiers
                where cbo.IsDeleted == false
                select cbo;

            if (IEItemIdentifiers.ToList().Count < 1) return null;

            ObservableCollection<Branch> branches = new ObservableCollection<Branch>();
            // Loops over the unfiltered array; an entry is kept only if its query returns an
            // object whose root item is not deleted.
            for (int i = 0; i < itemIdentifiers.Count(); i++)
            {
                try
                {
                    // Checked before each child's query, so a cancel also stops at leaf children.
                    if (viewModel.TokenSource.Token.IsCancellationRequested) return branches;
                }
                catch { }

                // FirstOrDefault gives null when the query finds nothing, and that entry is
                // skipped.
                BranchObject cbo = sourceControl.QueryBranchObjects(itemIdentifiers[i], RecursionType.None).FirstOrDefault();
                if (cbo != null && cbo.Properties.RootItem.IsDeleted == false)
                {
                    Branch branch = new Branch() { Name = cbo.Properties.RootItem.Item };
                    var childBranches = GetChildBranches(sourceControl, cbo, viewModel);
                    if (childBranches != null)
                    {
                        foreach (var item in childBranches)
                        {
                            try
                            {
                                // Cancellation while grandchildren are copied returns the siblings
                                // gathered so far.
                                if (viewModel.TokenSource.Token.IsCancellationRequested) return branches;
                            }
                            catch { }


                            branch.Children.Add(item);
                        }
                    }

                    branches.Add(branch);
                }
            }
            return branches;
        }
    }
}
