/*
 * Gives old string resource IDs new sequential integer IDs and records which new IDs have already
 * been converted.
 */
using Beldevo.Brabetra.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.Backup.Restore46
{
    public class ResMap46
    {
        int _newID;
        public Dictionary<string, int> Map { get; private set; }
        public HashSet<int> Converted { get; private set; }

        public ResMap46()
        {
            // Keys compare ignoring case, so "r1" and "R1" share one new ID.
            Map = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            Converted = new HashSet<int>();
        }
        public int AddMap(string oldID)
        {
            int id;
            if (Map.TryGetValue(oldID, out id))
                return id;

            // New IDs start at 1 and rise by one for each unseen old ID; an old ID seen before
            // returns its existing ID.
            id = ++_newID;
            Map.Add(oldID, id);
            return id;
        }
        public void AddConverted(int newID)
        {
            Converted.Add(newID);
        }
        public bool IsConverted(int newID)
        {
            return Converted.Contains(newID);
        }
        public bool IsConverted(string oldID)
        {
            int newID;

            // An old ID that was never mapped counts as not converted.
            if (Map.TryGetValue(oldID, out newID))
                return IsConverted(newID);
            else
                return false;
        }
    }
}
