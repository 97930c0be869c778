using System.Collections.Generic;

namespace TFSChangeLog.DataModel
{
    /// <summary>
    /// A node of the team project's branch tree: the branch's server path and its child branches.
    /// </summary>
    public class Branch
    {
        public Branch()
        {
            Children = new List<Branch>();
        }

        public string Name { get; set; }

        public List<Branch> Children { get; private set; }
    }
}
