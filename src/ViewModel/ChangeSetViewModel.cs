using Microsoft.TeamFoundation.VersionControl.Client;

namespace TFSChangeLog.ViewModel
{
    /// <summary>
    /// A change set as an entry of the "Start From" and "End To" lists.
    /// </summary>
    public abstract class ChangeSetViewModel
    {
        protected ChangeSetViewModel(Changeset changeSet)
        {
            Changeset = changeSet;
        }

        /// <summary>
        /// Kept so the generate services work on the change sets already loaded.
        /// </summary>
        public Changeset Changeset { get; private set; }

        /// <summary>
        /// The text the combo boxes show: the change set id and its comment.
        /// </summary>
        public string Description { get { return Changeset.ChangesetId + " - " + Changeset.Comment; } }

        public bool IsSelected { get; set; }
    }

    public class FromChangeSetViewModel : ChangeSetViewModel
    {
        public FromChangeSetViewModel(Changeset changeSet) : base(changeSet) { }

        public int FromChangesetID { get { return Changeset.ChangesetId; } }
    }

    public class ToChangeSetViewModel : ChangeSetViewModel
    {
        public ToChangeSetViewModel(Changeset changeSet) : base(changeSet) { }

        public int ToChangesetID { get { return Changeset.ChangesetId; } }
    }
}
