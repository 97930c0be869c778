/*
 * Plain data holders with no logic beyond their constructors. Source records a change's original
 * change type, name and the changeset it starts from, and ContainerClass pairs a Source with the
 * latest change type and name.
 */
using Microsoft.TeamFoundation.VersionControl.Client;

namespace TFSChangeLog.Operations.Services
{
    public class Source
    {
        public Source() { }

        public Source(ChangeTypeFlags origChange, string origName, int fromChangeSet)
        {
            this.OrigChange = origChange;
            this.OrigName = origName;
            this.FromChangeSet = fromChangeSet;
        }
        /// <summary>
        /// Only the change type is set; OrigName stays null and FromChangeSet stays 0.
        /// </summary>
        public Source(ChangeTypeFlags origChange)
        {
            this.OrigChange = origChange;
        }

        public ChangeTypeFlags OrigChange { get; set; }
        public string OrigName { get; set; }
        public int FromChangeSet { get; set; }
    }
    public class ContainerClass
    {
        public ContainerClass() { }
        /// <summary>
        /// The Source is stored as a reference, so later changes to it show through SourceObj.
        /// </summary>
        public ContainerClass(Source source, ChangeTypeFlags lastChange, string lastName)
        {
            this.SourceObj = source;
            this.LastChange = lastChange;
            this.LastName = lastName;
        }

        public Source SourceObj { get; set; }
        public ChangeTypeFlags LastChange { get; set; }
        public string LastName { get; set; }
    }
}
