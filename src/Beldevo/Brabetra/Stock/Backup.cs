/*
 * Runs the context's IFixupResource on a set of resources and does nothing when none is
 * registered.
 */
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    public static class BackupExtension
    {
        public static void Fixup(this IKeyedFactory<Type, object> obj, IList<Resource> res)
        {
            IFixupResource fix = obj.Find<IFixupResource>();
            if (fix != null)
                fix.Fixup(res);
        }

        public static void Fixup(this IKeyedFactory<Type, object> obj, IEnumerable<Resource> res)
        {
            IFixupResource fix = obj.Find<IFixupResource>();
            if (fix != null)
                fix.Fixup(res.ToList());
        }
    }
}
