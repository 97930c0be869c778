using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using TFSChangeLog.ViewModel;
using PropertyNames = Microsoft.TeamFoundation.Client.PropertyNames;
using TFSChangeLog.DataModel;

namespace TFSChangeLog.DataAccess
{
    public static class CurrentUserDataAccess
    {
        /// <summary>
        /// Returns the identity the open connection authenticated as; this needs a connection from
        /// TFSConnection to exist first.
        /// </summary>
        public static TeamFoundationIdentity GetAuthenticatedCurrentUserIdentity()
        {
            TeamFoundationIdentity currentUserIdentity = null;

            TfsTeamProjectCollection tfs = TFSConnection.GetTFSConnection();

            tfs.GetAuthenticatedIdentity(out currentUserIdentity);

            return currentUserIdentity;
    }
}
}
