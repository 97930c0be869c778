using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;
using System.Linq;

namespace TFSChangeLog.DataAccess
{
    /// <summary>
    /// Facilitates communicating with TFS for ChangeSet Information.
    /// </summary>
    public sealed class ChangeSetDataAccess
    {
        /// <summary>
        /// Gets the changesets from the given source folder.
        /// </summary>
        /// <returns>A List of generic type.</returns>
        public static List<Changeset> GetChangesets(string sourceFolder)
        {
            // On success the list holds every changeset the history query yielded; on any failure
            // the method returns null instead of an empty list.
            List<Changeset> changeSets = new List<Changeset>();
            try
            {
                //Get the TFS COnnection.
                Microsoft.TeamFoundation.Client.TfsTeamProjectCollection tfs = TFSConnection.GetTFSConnection();
                //Get to the Version Control Server. 
                VersionControlServer vcs = tfs.GetService<VersionControlServer>();
                //Query the history as to get all the changesets.
                var history = vcs.QueryHistory(
                    sourceFolder,
                    VersionSpec.Latest,
                    0,
                    RecursionType.Full,
                    null,
                    null,
                    null,
                    int.MaxValue,
                    true,
                    false,
                    true
                    );
                //Add the result to the list.
                changeSets.AddRange(history.Cast<Changeset>());
            }
            catch (Exception)
            {
                // Every exception, including a missing connection, is turned into a null result,
                // so callers must check for null.
                changeSets = null;
            }
            //Return the ChangeSet list.
            return changeSets;
        }
    }
}
