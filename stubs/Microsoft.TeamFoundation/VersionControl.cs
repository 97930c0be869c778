// Stand-in for the Team Foundation version control client: it answers from the collection file
// that TfsTeamProjectCollection read (see SampleCollection.xml) instead of from a server. Only the
// members that TFSChangeLog calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum RecursionType { None, Full }

    /// <summary>
    /// Only five flags, with values of their own; the library's ChangeType has more, such as Branch
    /// and Merge, and other values.
    /// </summary>
    [Flags]
    public enum ChangeType { Add = 1, Edit = 2, Rename = 4, Delete = 8, Undelete = 16 }

    public class VersionSpec
    {
        public static readonly VersionSpec Latest = new VersionSpec();
    }

    public class TeamProject { }

    public class ItemIdentifier
    {
        public string Item { get; internal set; }
        public bool IsDeleted { get; internal set; }
    }

    public class BranchProperties
    {
        public ItemIdentifier RootItem { get; internal set; }
    }

    public class BranchObject
    {
        public BranchProperties Properties { get; internal set; }
        public ItemIdentifier[] ChildBranches { get; internal set; }
    }

    public class Item
    {
        public string ServerItem { get; internal set; }
        public int ItemId { get; internal set; }
    }

    public class Change
    {
        public ChangeType ChangeType { get; internal set; }
        public Item Item { get; internal set; }
    }

    public class Changeset
    {
        public int ChangesetId { get; internal set; }
        public string Owner { get; internal set; }
        public DateTime CreationDate { get; internal set; }
        public string Comment { get; internal set; }
        public Change[] Changes { get; internal set; }
    }

    public class VersionControlServer
    {
        private readonly XElement collection;

        internal VersionControlServer(XElement collection) { this.collection = collection; }

        /// <summary>Null when the collection has no team project of that name.</summary>
        public TeamProject TryGetTeamProject(string name)
        {
            return collection.Elements("project").Any(p => (string)p.Attribute("name") == name) ? new TeamProject() : null;
        }

        /// <summary>The branches that have no parent branch.</summary>
        public BranchObject[] QueryRootBranchObjects(RecursionType recursion)
        {
            return Branches().Where(b => b.Attribute("parent") == null).Select(ToBranchObject).ToArray();
        }

        /// <summary>The branch whose path is the item's.</summary>
        public BranchObject[] QueryBranchObjects(ItemIdentifier item, RecursionType recursion)
        {
            return Branches().Where(b => (string)b.Attribute("path") == item.Item).Select(ToBranchObject).ToArray();
        }

        /// <summary>
        /// The change sets that change something under path, newest first, at most maxCount; each
        /// carries its changes under path when includeChanges is set.
        /// </summary>
        public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion,
            string user, VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges,
            bool slotMode, bool includeDownloadInfo)
        {
            // The version, deletionId, recursion, user, versionFrom, versionTo, slotMode and
            // includeDownloadInfo arguments are ignored here. So no owner or version range filter
            // applies, unlike the library's QueryHistory.
            List<Changeset> history = new List<Changeset>();
            foreach (XElement changeSet in collection.Elements("changeset").OrderByDescending(c => (int)c.Attribute("id")))
            {
                Change[] changes = changeSet.Elements("change")
                    .Where(c => IsUnder((string)c.Attribute("item"), path))
                    .Select(c => new Change
                    {
                        ChangeType = (ChangeType)Enum.Parse(typeof(ChangeType), (string)c.Attribute("type")),
                        Item = new Item { ServerItem = (string)c.Attribute("item"), ItemId = (int)c.Attribute("itemId") }
                    }).ToArray();
                if (changes.Length == 0) continue;
                if (history.Count == maxCount) break;
                history.Add(new Changeset
                {
                    ChangesetId = (int)changeSet.Attribute("id"),
                    Owner = (string)changeSet.Attribute("owner"),
                    CreationDate = (DateTime)changeSet.Attribute("date"),
                    Comment = (string)changeSet.Attribute("comment"),
                    Changes = includeChanges ? changes : new Change[0]
                });
            }
            return history;
        }

        private static bool IsUnder(string item, string path)
        {
            // Compares paths case-sensitively, unlike the server, whose paths are
            // case-insensitive.
            return item == path || item.StartsWith(path + "/");
        }

        private IEnumerable<XElement> Branches()
        {
            return collection.Elements("project").Elements("branch");
        }

        private BranchObject ToBranchObject(XElement branch)
        {
            return new BranchObject
            {
                Properties = new BranchProperties { RootItem = Identify(branch) },
                ChildBranches = Branches().Where(b => (string)b.Attribute("parent") == (string)branch.Attribute("path")).Select(Identify).ToArray()
            };
        }

        private static ItemIdentifier Identify(XElement branch)
        {
            return new ItemIdentifier { Item = (string)branch.Attribute("path"), IsDeleted = (bool?)branch.Attribute("deleted") ?? false };
        }
    }
}
