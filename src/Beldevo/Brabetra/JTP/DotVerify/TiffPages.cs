/*
 * Holds TIFF pages keyed by an integer as document data that never reports itself invalid or
 * outdated and uses itself as its stamp. Destroy empties the dictionary. The second constructor
 * stores the dictionary it is given, so Destroy also empties that caller's dictionary.
 */
using Beldevo.Workflow.Document;
using System;
using System.Collections.Generic;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    public class TiffPages : IDocData
    {
        public Dictionary<int, ITiffPage> Tiffs { get; set; }

        public TiffPages()
        {
            Tiffs = new Dictionary<int, ITiffPage>();
        }

        public TiffPages(Dictionary<int, ITiffPage> tiffs)
        {
            Tiffs = tiffs;
        }

        #region IDocData 成员

        public Type DataType
        {
            get { return typeof(TiffPages); }
        }

        public void Destroy()
        {
            Tiffs.Clear();
        }

        public bool Invalid
        {
            get { return false; }
        }

        public bool Outdated
        {
            get { return false; }
        }

        public object Stamp
        {
            get { return this; }
        }

        #endregion
    }
}
