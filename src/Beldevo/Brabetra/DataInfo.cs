/*
 * Declares the internal enums and structs that describe jobs and job files by TIFF kind and
 * operation status, plus a ColorIntent enum placed in a separate namespace.
 */
using System;
using System.Collections;


using Beldevo;
using Beldevo.Brabetra;

using Beldevo.Brabetra.Util;
using ElecrocServer.Util;
namespace Beldevo.Brabetra
{
    /// <summary>
    /// Members are numbered from 0 in declared order, so BeldevoTiff is 0 and HQFile is 6.
    /// </summary>
    enum TiffType { BeldevoTiff = 0, BasicTiff, ComTiff, SingleTiff, V8Tiff, FMPFile, HQFile };
    /// <summary>
    /// Deleted is 0, so a FileElement left at its default value has Status Deleted.
    /// </summary>
    internal enum OperationStatus { Deleted = 0, Normal, Submitted };

    struct JobElement
    {
        public string JobName;
        public TiffType type;
        public ArrayList PlatesNames;
        public ArrayList SpotNames;
        public BeldevoTiffElement BeldevoElement;
        public int RealNum;
    }

    struct BeldevoTiffElement
    {
        public int TotalNum;
        public string JobName;
        public string JobID;
        public string PageIndex;
        public string PreSep;
    }

    struct FileElement
    {
        public OperationStatus Status;
        public DateTime Time;
        public TiffType type;
    }
}

namespace ElecrocServer.Util
{
    public enum ColorIntent { Perceptual, Relative, Saturation, Absolute };
}
