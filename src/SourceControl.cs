/*
 * Checks a file out for editing in TFS by finding the workspace that maps a solution directory.
 * CheckOut asks GetWorkspace for that workspace, which reads a process-wide synchronized table
 * first and otherwise searches every online registered project collection, then stores the answer
 * for that directory. CheckOut returns -1 when no workspace is found, otherwise PendEdit's result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
 

namespace MiveZa.Windows.Updater.SharpPack.Plugin
{
   public interface ISourceControl
   {
       int CheckOut(string slnDir, string file);
   }

   public class TfsSourceControl : ISourceControl
   {
       /// <summary>
       /// Keyed by solution directory; null results are stored too, so a later call for the same
       /// directory returns null without contacting any server.
       /// </summary>
       static readonly Hashtable _table = Hashtable.Synchronized(new Hashtable());

       public int CheckOut(string slnDir, string file)
        {
            var w = GetWorkspace(slnDir);
            if (w == null)
                return -1;
            return w.PendEdit(file);
        }

        private static Workspace GetWorkspace(string slnDir)
        {
            if (_table.Contains(slnDir)) return _table[slnDir] as Workspace;
             
           var projectCollections = RegisteredTfsConnections.GetProjectCollections();
            var onlineCollections=projectCollections.Where(c => !c.Offline);
            if (!onlineCollections.Any())
            {
                _table[slnDir] = null;
                return null;
             }
            Workspace ws = null;
            foreach (var p in onlineCollections)
            {
                TfsTeamProjectCollection projectCollection = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(p);
                VersionControlServer vcs = (VersionControlServer)projectCollection.GetService(typeof(VersionControlServer));

                List<TeamProject> projects = new List<TeamProject>(vcs.GetAllTeamProjects(false));
                if (projects.Count < 1) continue;

                DirectoryInfo info = new DirectoryInfo(slnDir);
                ws = null;
                // Walks from slnDir up through its parents until one maps to a workspace, e.g.
                // C:\src\app, then C:\src, then C:\, stopping after the root.
                while (ws == null)
                {
                    ws = vcs.TryGetWorkspace(info.FullName);
                    if (info.Parent == null) break;
                    info = info.Parent;
                }
                
                // Stops at the first workspace the user may use; without use permission the loop
                // tries the next server.
                if (ws != null && ws.HasUsePermission) break;
            }

            _table[slnDir] = ws;

            return ws;
        }
    }
}
