using System;

using Beldevo.Brabetra.Client;

using Beldevo.Brabetra.DBSvc;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.JobSvc.TicketSvc
{
    /// <summary>
    /// This enumeration defines places where we know the node id definitely.
    /// </summary>
    [Serializable]
    enum ImpliedNode
    {
        /// <summary>
        /// Pageable's id.
        /// </summary>
        PagePool = 101,
        MaxNodeID = PagePool + 91,
    }
    [Serializable]
    public enum LockLevel
    {
        None,
        Read,
        Write,
    }
    public enum RenameOp
    {
        RENAME_PAGE,
        RENAME_SURFACE,
        CHECK_PAGE_EXISTS,
        CHECK_SURFACE_EXISTS,
    }
}
