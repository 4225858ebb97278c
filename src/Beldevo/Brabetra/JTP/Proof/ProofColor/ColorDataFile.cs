/*
 * Wraps the path of a colour data file as document data and as IColorDataFileInfo. As document
 * data it never reports itself invalid or outdated, uses itself as its stamp, and does nothing in
 * Destroy.
 */
using System;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using System.IO;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    [Serializable]
    public class ColorDataFile : IDocData, Beldevo.Workflow.Process.ProofColor.IColorDataFileInfo
    {
        #region IDocData Members

        public Type DataType
        {
            get { return typeof(ColorDataFile); }
        }

        public void Destroy()
        {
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

        #region IColorDataFileInfo 成员
        public string PathName { get; set; }
        public bool IsMultiColorFile()
        {
            // Lower-cases the path first, so "A.MCF" also counts; a null PathName throws.
            return PathName.ToLower().EndsWith(".mcf");
        }
        public string Name
        {
            // Returns only the file name, so a path ending in "prof\a.mcf" gives "a.mcf".
            get { return Path.GetFileName(PathName); }
        }
        #endregion
        public ColorDataFile(string pathName)
        {
            this.PathName = pathName;
        }
    }
}
