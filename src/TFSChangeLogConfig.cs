/*
 * Plain settings object for a TFS server path, project name, branch path, a changeset range and a
 * file-extension string. Each property only reads or writes its backing field, with no validation
 * or parsing. An unset string stays null and an unset changeset number stays 0. Its implicit
 * public parameterless constructor and public read/write properties are the shape XmlSerializer
 * needs.
 */
using System.Xml.Serialization;

namespace TFSChangeLog
{
    public class TFSChangeLogConfig
    {
        private string serverPathField;

        private string projectNameField;

        private string branchPathField;

        private int startFromChangeSetField;

        private int endTochangeSetField;

        private string fileExtensions;

        /// <summary>
        /// Kept as one raw string; nothing here splits or checks its format.
        /// </summary>
        public string FileExtensions
        {
            get { return this.fileExtensions; }
            set { this.fileExtensions = value; }
        }
        public string ServerPath
        {
            get
            {
                return this.serverPathField;
            }
            set
            {
                this.serverPathField = value;
            }
        }

        public string ProjectName
        {
            get
            {
                return this.projectNameField;
            }
            set
            {
                this.projectNameField = value;
            }
        }


        public string BranchPath
        {
            get
            {
                return this.branchPathField;
            }
            set
            {
                this.branchPathField = value;
            }
        }


        /// <summary>
        /// Nothing ties the range together: StartFromChangeSet may be larger than EndTochangeSet,
        /// and either may be 0 if never set.
        /// </summary>
        public int StartFromChangeSet
        {
            get
            {
                return this.startFromChangeSetField;
            }
            set
            {
                this.startFromChangeSetField = value;
            }
        }

        public int EndTochangeSet
        {
            get
            {
                return this.endTochangeSetField;
            }
            set
            {
                this.endTochangeSetField = value;
            }
        }
    }

}
