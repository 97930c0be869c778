// Stand-in for the Team Foundation client (Microsoft.TeamFoundation.Client), which NuGet does not
// serve here. A "collection" is an XML file (see SampleCollection.xml); its address is that file's
// file: URI. Only the members that TFSChangeLog calls are here.
using System;
using System.Xml.Linq;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.Client
{
    public class TfsTeamProjectCollection : IDisposable
    {
        internal XElement Collection { get; private set; }

        public TfsTeamProjectCollection(Uri uri) { Uri = uri; }

        public Uri Uri { get; }

        /// <summary>Reads the collection file; throws when it can't.</summary>
        public void EnsureAuthenticated() { Collection = XElement.Load(Uri.LocalPath); }

        public T GetService<T>() { return (T)(object)new VersionControlServer(Collection); }

        public void GetAuthenticatedIdentity(out TeamFoundationIdentity identity) { identity = new TeamFoundationIdentity(); }

        public void Dispose() { Collection = null; }
    }

    public static class TfsTeamProjectCollectionFactory
    {
        public static TfsTeamProjectCollection GetTeamProjectCollection(Uri uri) { return new TfsTeamProjectCollection(uri); }
    }

    /// <summary>Left empty: TFSChangeLog only names it in a using alias.</summary>
    public static class PropertyNames { }
}

namespace Microsoft.TeamFoundation.Framework.Client
{
    /// <summary>The identity a connection runs as; TFSChangeLog only keeps it.</summary>
    public class TeamFoundationIdentity { }
}
