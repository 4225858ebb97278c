/*
 * Tracks overall percentage progress for a job split into a fixed number of PDL parts. Workers
 * take an ID from AllocID, report each part's progress through Progress(id, val) and call FinishID
 * when done. Progress() folds finished and in-flight parts into one percentage, and every change
 * raises Updated.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class NormMeter
    {
        public NormMeter(int pdlCount)
        {
            _pdlCount = pdlCount;
            _map = new Dictionary<int, int>(2);
        }
        int _pdlCount;

        /// <summary>
        /// Guarded by the _map lock, which also guards _finish and the map itself.
        /// </summary>
        int _nextID;
        /// <summary>
        /// Thread-safe inc
        /// </summary>
        public int AllocID()
        {
            int id;
            lock (_map)
            {
                id = _nextID++;
            }
            return id;
        }

        int _finish;

        Dictionary<int, int> _map;
        public void Progress(int id, int val)
        {
            lock (_map)
            {
                _map[id] = val;
            }
            FireUpdated();
        }
        public void FinishID(int id)
        {
            lock (_map)
            {
                _map.Remove(id);
                _finish++;
            }
            FireUpdated();
        }
        public int Progress()
        {
            float val;
            lock (_map)
            {
                val = _finish;
                val /= _pdlCount;
                foreach (var item in _map.Values)
                {
                    // Each in-flight value counts as a percent of one part: with 4 parts, 1
                    // finished and one at 50, 0.25 + 0.125 = 0.375 gives 37.
                    val += (item / 100.0f / _pdlCount);
                }
                return (int)(val * 100);
            }
        }

        public event EventHandler Updated;
        void FireUpdated()
        {
            EventHandler eventHandler;
            eventHandler = Updated;
            if (eventHandler != null)
                eventHandler.Invoke(this, null);
        }

    }
}
