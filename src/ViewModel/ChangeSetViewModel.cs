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
            ChangesetId = changeSet.ChangesetId;
            Description = changeSet.ChangesetId + " - " + changeSet.Comment;
        }

        protected int ChangesetId { get; private set; }

        /// <summary>
        /// The text the combo boxes show: the change set id and its comment.
        /// </summary>
        public string Description { get; private set; }

        public bool IsSelected { get; set; }
    }

    public class FromChangeSetViewModel : ChangeSetViewModel
    {
        public FromChangeSetViewModel(Changeset changeSet) : base(changeSet) { }

        public int FromChangesetID { get { return ChangesetId; } }
    }

    public class ToChangeSetViewModel : ChangeSetViewModel
    {
        public ToChangeSetViewModel(Changeset changeSet) : base(changeSet) { }

        public int ToChangesetID { get { return ChangesetId; } }
    }
}
