/*
 * Declares a serializable callback type that takes one ResDirectory and returns nothing.
 */
using System;

namespace Beldevo.Brabetra.Util.Backup
{
    [Serializable]
    public delegate void DiskCountingDelegate(ResDirectory resDir);
}
