/*
 * Describes one page as a set of colour plate files keyed by colour name, plus image properties
 * and a creation time. Plates are held in a SortedList locked on its own SyncRoot, while the image
 * properties and the date are guarded by locking the page itself. Colored treats a page as colour
 * unless it has exactly one plate and that plate is named black. Destroying through IDocData
 * deletes the plate files and then marks the page invalid by resetting its date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Beldevo.Workflow.Document;
using Beldevo.Ghost.Persist;

namespace Beldevo.Workflow.Document
{
    [Serializable]
    public class TiffPage : ITiffPage, IDocItemColored, IDocData
    {
        private string _source = string.Empty;

        // Map<Color, PlateFile>
        private SortedList _pane = new SortedList(4);

        private int _pageNo;

        private DateTime _date = DateTime.Now;

        private ImageProperty _prop;

        public string SourceFile
        {
            get { return _source; }
            [Updating]
            set { _source = value; }
        }

        public int PageNo
        {
            get { return _pageNo; }
            [Updating]
            set { _pageNo = value; }
        }

        /// <summary>
        /// Unboxes the stored plate, so asking for a colour that is not present throws
        /// NullReferenceException; check HasColor first.
        /// </summary>
        public PlateFile this[string color]
        {
            get
            {
                PlateFile plate;

                lock (_pane.SyncRoot)
                {
                    plate = (PlateFile)_pane[color];
                }

                return plate;
            }
        }

        /// <summary>
        /// Keys come back in the SortedList's sort order, copied under the lock so the array stays
        /// stable afterwards.
        /// </summary>
        public string[] Colors
        {
            get
            {
                string[] cs;

                lock (_pane.SyncRoot)
                {
                    cs = new string[_pane.Count];

                    _pane.Keys.CopyTo(cs, 0);
                }

                return cs;
            }
        }

        /// <summary>
        /// More than one plate counts as colour and no plate does not. A single plate counts as
        /// colour unless its lower-cased name is black: {Black} gives false, {Cyan} true and
        /// {Black, Cyan} true.
        /// </summary>
        public bool Colored
        {
            get
            {
                string[] cs = Colors;

                if (cs.Length > 1) return true;

                if (cs.Length < 1) return false;

                return cs[0].ToLower() != "black";
            }
        }

        public int BitPC
        {
            get { lock (this) return _prop.BitPC; }
        }

        public int Width
        {
            get { lock (this) return _prop.Width; }
        }

        public int Height
        {
            get { lock (this) return _prop.Height; }
        }

        public float ResX
        {
            get { lock (this) return _prop.ResX; }
        }

        public float ResY
        {
            get { lock (this) return _prop.ResY; }
        }

        public ImageProperty Property
        {
            get { lock (this) return _prop; }

            [Updating]
            set { lock (this) _prop = value; }
        }

        public bool HasColor(string color)
        {
            bool b;

            lock (_pane.SyncRoot)
            {
                b = _pane.ContainsKey(color);
            }

            return b;
        }

        /// <summary>
        /// Deletes every plate file and then empties the map. File.Delete does not fail on a
        /// missing file, but any other failure stops the loop before Clear runs.
        /// </summary>
        [Updating]
        public void Destroy()
        {
            PlateFile pf;

            lock (_pane.SyncRoot)
            {
                foreach (string color in Colors)
                {
                    pf = (PlateFile)_pane[color];

                    File.Delete(pf.PathName);
                }

                _pane.Clear();
            }
        }

        /// <summary>
        /// Replaces any plate already stored under the same colour.
        /// </summary>
        [Updating]
        public void AddPlate(PlateFile plate)
        {
            lock (_pane.SyncRoot)
            {
                _pane[plate.Color] = plate;
            }
        }

        [Updating]
        public void RemovePlate(string color)
        {
            lock (_pane.SyncRoot)
            {
                _pane.Remove(color);
            }
        }

        #region IDocData 成员

        Type IDocData.DataType
        {
            get { return typeof(ITiffPage); }
        }

        bool IDocData.Outdated
        {
            get { return false; }
        }

        /// <summary>
        /// In this class only IDocData.Destroy sets the date to MinValue, so the page reads as
        /// invalid only after that call.
        /// </summary>
        bool IDocData.Invalid
        {
            get { lock (this) return _date == DateTime.MinValue; }
        }

        object IDocData.Stamp
        {
            get
            { lock (this) return _date; }
        }

        /// <summary>
        /// The public Destroy removes the plates but leaves the page valid; this path also resets
        /// the date.
        /// </summary>
        void IDocData.Destroy()
        {
            Destroy();

            lock (this)
                _date = DateTime.MinValue;
        }

        #endregion

        bool IDocItemColored.Colored
        {
            get { return Colored; }
        }
    }

    [Serializable]
    public struct PlateFile
    {
        public string Color;

        public string PathName;

        public static PlateFile New(string color, string pathName)
        {
            PlateFile plate;

            plate.Color = color;

            plate.PathName = pathName;

            return plate;
        }
    }
}
