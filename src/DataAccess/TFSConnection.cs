using System;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace TFSChangeLog.DataAccess
{
    /// <summary>
    /// Facilitates TFS Server connection management.
    /// </summary>
    public static class TFSConnection
    {
        /// <summary>
        /// TFS Team Project Collection instance.
        /// </summary>
        private static TfsTeamProjectCollection tfs;

        /// <summary>
        /// Field to store the selected TFS Server Name.
        /// </summary>
        public static string tfsServerName { get; set; }

        /// <summary>
        /// Stores the selected team project name within the collection.
        /// </summary>
        public static string selectedProjectName { get; set; }

        /// <summary>
        /// Method that connects to TFS server.
        /// </summary>
        /// <param name="TFSServerName">Method converts the string representing TFS Server name to URI.</param>
        public static void ConnectToTFS(string TFSServerName, string SelectedProjectName)
        {
            // Any failure here, including a malformed server string, is rethrown as
            // ApplicationException with the inner message appended, so callers only see that one
            // type.
            try
            {
                //Create the URI the TFS Server.
                Uri url = new Uri(TFSServerName);

                //Create TeamCollection Instance
                TfsTeamProjectCollection collection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(url);

                //This code will trigger a authentication challenge if the server
                //challenges the client and we don't have cached credentials.
                collection.EnsureAuthenticated();

                // The connection, name and project are stored only after authentication succeeds,
                // so a failed connect leaves the previous ones in place.
                tfs = collection;
                tfsServerName = TFSServerName;
                selectedProjectName = SelectedProjectName;
            }
            catch (Exception ex)
            {
                // The original exception is not passed as the inner exception; only its message
                // text survives, joined with no separator.
                throw new ApplicationException("Error encountered while connecting to TFS Server." + ex.Message);
            }
        }

        /// <summary>
        /// Method that checks if selected project exist in TFS Project Collection.
        /// </summary>
        /// <param name="tfsProjectname">selected project name as source string.</param>
        public static bool CheckIfProjectExist(string tfsProjectname)
        {
            // Returns false rather than throwing when no connect call has run yet.
            if (tfs == null)
                return false;

            VersionControlServer vcs = tfs.GetService<VersionControlServer>();
            // TryGetTeamProject yields null for an unknown project, which is what makes the
            // boolean answer possible without a catch.
            TeamProject teamProject = vcs.TryGetTeamProject(tfsProjectname);
            if (teamProject != null)
                return true;

            return false;
        }

        /// <summary>
        /// Connects to TFS and return the TFSTeamProjectCollection Instance.
        /// </summary>
        /// <param name="TFSServerName">TFS Server Path</param>
        public static void ConnectToTFS(string TFSServerName, string SelectedProjectName, out TfsTeamProjectCollection tfsTeamProjectCollection)
        {
            // The out value is set to null first so it is assigned even when the try block throws.
            tfsTeamProjectCollection = null;
            //Connects to TFS 
            try
            {
                //Create the URI the TFS Server.
                Uri url = new Uri(TFSServerName);

                //Create TeamCollection Instance
                tfs = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(url);

                // Unlike the other overload, the name and project are stored before
                // authentication, so they are already updated if EnsureAuthenticated throws.
                tfsServerName = TFSServerName;
                selectedProjectName = SelectedProjectName;

                //This code will trigger a authentication challenge if the server
                //challenges the client and we don't have cached credentials.
                tfs.EnsureAuthenticated();

                // The caller receives the same instance held in the static field, so disposing
                // either one affects both.
                tfsTeamProjectCollection = tfs;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error encountered while connecting to TFS Server." + ex.Message);
            }

        }

        /// <summary>
        /// Disconnects from TFS server.
        /// </summary>
        public static void DisconnectToTFS()
        {
            // Requires a prior successful connect; with no connection the field is null and this
            // throws.
            tfs.Dispose();
        }

        /// <summary>
        /// Get the TFS Connection.
        /// </summary>
        public static TfsTeamProjectCollection GetTFSConnection()
        {
            // Returns null until a connect call has assigned the collection.
            return tfs;
        }

        /// <summary>
        /// Get the TFS Server URL.
        /// </summary>
        public static string GetTFSServerURL()
        {
            return tfsServerName;
        }

        /// <summary>
        /// Get the Selected Project from the TFS server.
        /// </summary>
        public static string GetTFSSelectedProjectName()
        {
            return selectedProjectName;
        }
    }
}
