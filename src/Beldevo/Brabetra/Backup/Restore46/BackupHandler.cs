/*
 * Declares a delegate that turns a NodeBK and an XElement into a NodeBK, and a converter from
 * XElements to T.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Restore46
{
    public delegate NodeBK AdjustNode(NodeBK node, XElement e);

    public interface IConvert46<T>
    {
        IEnumerable<T> Convert(IEnumerable<XElement> list);
    }
}
