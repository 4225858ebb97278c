/*
 * Declares hooks looked up through the keyed factory: fixers that receive lists of stores or
 * resources, and a restore handler initialised with the shared context.
 */
using System;
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Backup.Restore46;

namespace Beldevo.Brabetra.Process
{
    public interface IFixupStore
    {
        /// <summary>
        /// BackupExtension.Fixup calls this only when an implementation is registered.
        /// </summary>
        void Fixup(System.Collections.Generic.IList<Store> res);
    }
}

namespace Beldevo.Brabetra.Stock
{
    public interface IFixupResource
    {
        void Fixup(System.Collections.Generic.IList<Resource> res);
    }
}

namespace Beldevo.Brabetra.Backup.Restore46
{
    public interface IRestore46Handler
    {
        void Init(IKeyedFactory<Type, object> ctx); 
    }
}
