/*
 * Performs cleanup work for one ticket. It deletes files from page and surface folders, deletes
 * resources tied to the job's nodes, and resets node processes. It also zeroes a registry value
 * kept under the job's impose key, and forwards resource deletions and status updates. The only
 * state it holds is the ticket given to the constructor, and that ticket's JobID selects the rows
 * it touches. Because it derives from MarshalByRefObject, callers can use it across remoting
 * boundaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using Microsoft.Win32;

using Beldevo;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.JobSvc
{
    partial class TicketAssistant : MarshalByRefObject
    {
        private TicketClass _ticket;
        public TicketAssistant(TicketClass ticket)
        {
            _ticket = ticket;
        }

        /// <summary>
        /// Deletes only the files directly inside each folder. Subfolders and the folders
        /// themselves are kept, and a folder that does not exist is skipped.
        /// </summary>
        internal void ClearJobFiles(string PagePath, string SurfacePath)
        {

            string[] paths = { PagePath, SurfacePath };
            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path, "*.*");
                    foreach (string s in files)
                    {
                        File.Delete(s);
                    }
                }
            }
        }
        internal void ClearSkeletion()
        {
            // Each pass reads the job's resources on nodes other than 0 and -1 in a snapshot and
            // deletes those IDs. The loop ends only when a fresh read finds none, so anything left
            // after a pass is picked up by the next one.
            while (true)
            {
                var sId = DBExtension.AutoCommit(DBTrans.Snapshot(), _ticket.JobID, (db, jobID) =>
                {
                    return ResourceExtension.Resources(db).Where(o => o.JobID == jobID && o.NodeID != 0 && o.NodeID != -1).Select(o => o.ID).ToList();
                });
                if (sId.Count == 0) break;
                var f = Beldevo.Collections.ServiceHubExtension.Find<Beldevo.Brabetra.Stock.AtomicRes.Delete>(ExtPoint.Services.Atomic<AtomicDB>());
                foreach (var id in sId)
                    f.Invoke(id);
            }
            DBExtension.AutoSubmit(DBTrans.Serializable(), (db) =>
            {
                // flag is 0xF0000000, so the filter keeps only nodes whose NodeType has its top
                // four bits clear; for example, type 5 passes.
                int flag = -268435456;
                var l = NodeResolverExtension.Nodes(db).Where(o => o.JobID == _ticket.JobID).Where(o => 0 == (o.NodeType & flag));
                // One empty array is shared as the Input of every matched process, which clears
                // each process's inputs.
                IResource[] input = new IResource[0];
                foreach (var o in l)
                {
                    INodeProcess process = NodeResolverExtension.Service<INodeProcess>(NodeResolverExtension.BoxWrap(o));
                    if (o.NodeType == -1 || o.NodeType == -4)
                        process.Hold = true;
                    process.Input = input;
                }
            });
        }

        internal void ClearHFScanHistory()
        {

        }

        /// <summary>
        /// Recurses through every subfolder and sets each file to Normal. The attributes of the
        /// folders themselves are left unchanged.
        /// </summary>
        private void SetDirAttributesNormal(string Dir)
        {
            string[] files = Directory.GetFiles(Dir, "*.*");
            foreach (string file in files)
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            string[] dirs = Directory.GetDirectories(Dir);
            foreach (string dir in dirs)
            {
                SetDirAttributesNormal(dir);
            }
        }

        internal void ClearImposeRegOp(int jobid, int nodeID)
        {
            // The job ID is zero-padded to eight digits to form the subkey name; for example, 42
            // becomes 00000042.
            string jobRef = $"{jobid:D8}";

            string subKeyPath = @"SOFTWARE\Beldevo\Elecroc\Impose\" + jobRef;

            RegistryKey pitstopRegKey = null;

            // The key is opened writable, and SigNO is set to 0 only if the key already exists.
            // The finally block closes the key even when SetValue throws.
            try
            {
                pitstopRegKey = Registry.LocalMachine.OpenSubKey(subKeyPath, true);
                if (pitstopRegKey != null)
                {
                    pitstopRegKey.SetValue("SigNO", 0);
                }
            }
            finally
            {
                if (pitstopRegKey != null)
                    pitstopRegKey.Close();
            }
        }

        private string getReportName(string resID)
        {
            // Replaces Preflight with Report where it begins 19 characters from the end. For
            // example, JobPreflight_p0001.pdf gives removePos 3 and becomes JobReport_p0001.pdf.
            // An ID shorter than 19 characters makes Remove throw.
            int subStrLength = "Preflight_p0001.pdf".Length;
            int removePos = resID.Length - subStrLength;
            string repName = resID.Remove(removePos, "Preflight".Length);
            repName = repName.Insert(removePos, "Report");
            return repName;
        }

        /// <summary>
        /// Deletes the resources one at a time in array order through the single-ID overload,
        /// passing the same NodeID for each.
        /// </summary>
        internal void DeletePitstopPreflightResource(string[] res, int NodeID)
        {
            foreach (string ResID in res)
            {
                DeletePitstopPreflightResource(ResID, NodeID);
            }
        }

        internal void DeleteAccPreflightResource(string[] res, int NodeID)
        {
            foreach (string ResID in res)
            {
                DeleteAccPreflightResource(ResID, NodeID);
            }
        }

        internal void RemoveNode(int id)
        {
            // Deletes the node through the atomic node-delete service obtained from ExtPoint.
            ExtPoint.Services.Atomic<AtomicDB, AtomicNode.Delete>().Invoke(id);
        }

        internal void UpdateResource(string res, string status)
        {
            // Wraps the one ID in an array so that single and batch updates both go through
            // UpdateResourceList.
            UpdateResourceList(new string[] { res }, status);
        }

    }
}
