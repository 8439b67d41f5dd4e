// Stand-in for the TFS client, which NuGet does not serve: the called members, fed by the XML
// file that TFS_CONFIG names.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.Client
{
    public class RegisteredProjectCollection
    {
        internal XElement Element;
        public bool Offline => (bool?)Element.Attribute("offline") ?? false;
    }

    public static class RegisteredTfsConnections
    {
        public static RegisteredProjectCollection[] GetProjectCollections() =>
            XElement.Load(Environment.GetEnvironmentVariable("TFS_CONFIG")).Elements()
            .Select(e => new TfsTeamProjectCollection { Element = e }).ToArray();
    }

    public static class TfsTeamProjectCollectionFactory
    {
        public static TfsTeamProjectCollection GetTeamProjectCollection(RegisteredProjectCollection c) => (TfsTeamProjectCollection)c;
    }

    public class TfsTeamProjectCollection : RegisteredProjectCollection
    {
        /// <summary>
        /// Unlike the TFS client, which returns the service matching the requested type, this stub
        /// ignores the type and returns a VersionControlServer reading the same XML element for any
        /// request.
        /// </summary>
        public object GetService(Type type) => new VersionControlServer { Element = Element };
    }
}

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class TeamProject
    {
    }

    public class VersionControlServer
    {
        internal XElement Element;

        public TeamProject[] GetAllTeamProjects(bool refresh) =>
            Element.Elements("project").Select(e => new TeamProject()).ToArray();

        // The workspace mapped to exactly that folder, else null.
        public Workspace TryGetWorkspace(string localPath) =>
            Element.Elements("workspace").Select(e => new Workspace { Element = e })
            .FirstOrDefault(w => w.Folder == Path.TrimEndingDirectorySeparator(localPath));
    }

    public class Workspace
    {
        internal XElement Element;
        internal string Folder => Path.GetFullPath((string)Element.Attribute("folder"));
        public bool HasUsePermission => (bool?)Element.Attribute("use") ?? true;

        // Checks out a file inside the folder: clears its read-only flag and returns 1, else 0.
        public int PendEdit(string path)
        {
            path = Path.GetFullPath(path);
            if (!File.Exists(path) || !path.StartsWith(Folder + "/")) return 0;
            File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            return 1;
        }
    }
}
