/*
 * Declares an enum of file operations and a serializable enum giving the TIFF import or export
 * direction.
 */
using System;

using wshShellClass = IWshRuntimeLibrary.WshShellClass;
using IWshRuntimeLibrary;

using Beldevo.Brabetra;

using Beldevo.Brabetra.Util;
using ArgumentException = System.ArgumentException;

namespace Beldevo.Brabetra.Util
{
    public enum FileOpEnum { Shortcut, DeleteDir, DeleteFile, MoveFile, GetInfo, }

    [Serializable]
    public enum TiffOpMode { Import, Export, }
}
